using System.Windows.Controls;

namespace Sage.PL.Reports.App.Views
{
    /// <summary>
    /// Inventory operations hub: the order, then its receipt, issue, corrections, waste, BOM and labels.
    /// </summary>
    public partial class GetOrderBomView : UserControl
    {
        public GetOrderBomView()
        {
            InitializeComponent();
        }
    }
}
