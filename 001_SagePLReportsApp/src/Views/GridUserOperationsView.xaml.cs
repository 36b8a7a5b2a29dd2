using System.Windows.Controls;

namespace Sage.PL.Reports.App.Views
{
    /// <summary>
    /// The worker's own operations as a grid.
    /// </summary>
    public partial class GridUserOperationsView : UserControl
    {
        public GridUserOperationsView()
        {
            InitializeComponent();
        }
    }
}
