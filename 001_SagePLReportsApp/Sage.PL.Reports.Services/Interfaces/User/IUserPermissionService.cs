namespace Sage.PL.Reports.Services.Interfaces.User
{
    /// <summary>
    /// The panel (PMF) worker and the permissions it works with.
    /// </summary>
    public interface IUserPermissionService
    {
        /// <summary>
        /// Id of the worker logged in to the panel, or null.
        /// </summary>
        int? GetPmfUserId();

        /// <summary>
        /// Loads the worker's permissions from the database onto the logged-in worker.
        /// </summary>
        void SetUserPermissions(int? pmfUserId);
    }
}
