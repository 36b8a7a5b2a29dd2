using Sage.PL.Reports.Services.Interfaces.Views;

namespace Sage.PL.Reports.Services.Services.Views
{
    /// <summary>
    /// 4:3 screen: 4 columns of 3 tiles.
    /// </summary>
    public class ViewManager4x3 : IViewManager
    {
        public int ItemsPerPage => 12;
    }
}
