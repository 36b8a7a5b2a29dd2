using System.Windows.Controls;

namespace Sage.PL.Reports.App.View.Orders.Picking.Selection.Bom
{
    /// <summary>
    /// Selection of the receipt documents or deliveries to print product labels for.
    /// </summary>
    public partial class IncomeDocumentToPrintSelectionView : UserControl
    {
        public IncomeDocumentToPrintSelectionView()
        {
            InitializeComponent();
        }
    }
}
