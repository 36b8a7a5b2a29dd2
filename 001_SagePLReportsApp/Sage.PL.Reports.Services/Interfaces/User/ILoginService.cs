namespace Sage.PL.Reports.Services.Interfaces.User
{
    /// <summary>
    /// Logging a worker in and out.
    /// </summary>
    public interface ILoginService
    {
        /// <summary>
        /// True when the password is the worker's password in the database.
        /// </summary>
        bool Login(Model.User.User user, string password);

        /// <summary>
        /// Forgets the worker and the work card and returns to the login screen.
        /// </summary>
        void Logout();
    }
}
