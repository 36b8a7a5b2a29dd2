namespace Sage.PL.Reports.Common
{
    /// <summary>
    /// Marks the panel's view models.
    /// </summary>
    public interface IViewModel
    {
    }
}
