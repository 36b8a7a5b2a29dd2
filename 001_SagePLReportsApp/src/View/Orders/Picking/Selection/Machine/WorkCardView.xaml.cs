using System.Windows.Controls;

namespace Sage.PL.Reports.App.View.Orders.Picking.Selection.Machine
{
    /// <summary>
    /// Work card of the picked order: its operation, machine, due date and the start of the operation.
    /// </summary>
    public partial class WorkCardView : UserControl
    {
        public WorkCardView()
        {
            InitializeComponent();
        }
    }
}
