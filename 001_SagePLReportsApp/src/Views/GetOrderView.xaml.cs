using System.Windows.Controls;

namespace Sage.PL.Reports.App.Views
{
    /// <summary>
    /// Order search: finds the order by its number and opens its work card.
    /// </summary>
    public partial class GetOrderView : UserControl
    {
        public GetOrderView()
        {
            InitializeComponent();
        }
    }
}
