using Sage.PL.Reports.Services.Interfaces.Views;

namespace Sage.PL.Reports.Services.Services.Views
{
    /// <summary>
    /// Wide (16:9) screen: 5 columns of 3 tiles.
    /// </summary>
    public class ViewManger16x9 : IViewManager
    {
        public int ItemsPerPage => 15;
    }
}
