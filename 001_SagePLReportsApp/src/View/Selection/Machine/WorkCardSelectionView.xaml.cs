using System.Windows.Controls;

namespace Sage.PL.Reports.App.View.Selection.Machine
{
    /// <summary>
    /// Work-card selection: the operation of the order, then its machine.
    /// </summary>
    public partial class WorkCardSelectionView : UserControl
    {
        public WorkCardSelectionView()
        {
            InitializeComponent();
        }
    }
}
