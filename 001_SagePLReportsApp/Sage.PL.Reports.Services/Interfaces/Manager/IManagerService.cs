namespace Sage.PL.Reports.Services.Interfaces.Manager
{
    /// <summary>
    /// Registered for the manager's functions; the panel calls no member of it.
    /// </summary>
    public interface IManagerService
    {
    }
}
