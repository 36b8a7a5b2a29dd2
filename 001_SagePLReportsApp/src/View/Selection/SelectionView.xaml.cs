using System.Windows.Controls;

namespace Sage.PL.Reports.App.View.Selection
{
    /// <summary>
    /// Generic selection: a page of items to pick one from.
    /// </summary>
    public partial class SelectionView : UserControl
    {
        public SelectionView()
        {
            InitializeComponent();
        }
    }
}
