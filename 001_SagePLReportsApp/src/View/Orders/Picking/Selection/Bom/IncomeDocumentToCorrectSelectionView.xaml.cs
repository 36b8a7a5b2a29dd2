using System.Windows.Controls;

namespace Sage.PL.Reports.App.View.Orders.Picking.Selection.Bom
{
    /// <summary>
    /// Selection of the receipt document to correct.
    /// </summary>
    public partial class IncomeDocumentToCorrectSelectionView : UserControl
    {
        public IncomeDocumentToCorrectSelectionView()
        {
            InitializeComponent();
        }
    }
}
