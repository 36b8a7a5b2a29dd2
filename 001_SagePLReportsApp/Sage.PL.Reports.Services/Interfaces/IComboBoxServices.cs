namespace Sage.PL.Reports.Services.Interfaces
{
    /// <summary>
    /// Registered for the screens' combo boxes; the panel calls no member of it.
    /// </summary>
    public interface IComboBoxServices
    {
    }
}
