namespace Sage.PL.Reports.Services.Interfaces.Views
{
    /// <summary>
    /// Layout of the stock screens for the screen's aspect ratio.
    /// </summary>
    public interface IViewManager
    {
        int ItemsPerPage { get; }
    }
}
