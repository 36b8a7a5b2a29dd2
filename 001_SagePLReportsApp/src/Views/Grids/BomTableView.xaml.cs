using System.Windows.Controls;

namespace Sage.PL.Reports.App.Views.Grids
{
    /// <summary>
    /// The order's BOM as a read-only table.
    /// </summary>
    public partial class BomTableView : UserControl
    {
        public BomTableView()
        {
            InitializeComponent();
        }
    }
}
