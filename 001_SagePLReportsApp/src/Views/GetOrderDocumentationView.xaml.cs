using System.Windows.Controls;

namespace Sage.PL.Reports.App.Views
{
    /// <summary>
    /// Order documentation: the order, then whose documentation to show (receipt, order or operation).
    /// </summary>
    public partial class GetOrderDocumentationView : UserControl
    {
        public GetOrderDocumentationView()
        {
            InitializeComponent();
        }
    }
}
