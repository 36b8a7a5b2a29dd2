using System.Windows.Controls;

namespace Sage.PL.Reports.App.Views
{
    /// <summary>
    /// Documentation: the attachments of the chosen receipt, order or operation.
    /// </summary>
    public partial class DocumentationView : UserControl
    {
        public DocumentationView()
        {
            InitializeComponent();
        }
    }
}
