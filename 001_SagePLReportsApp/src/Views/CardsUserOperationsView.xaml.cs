using System.Windows.Controls;

namespace Sage.PL.Reports.App.Views
{
    /// <summary>
    /// The worker's own operations as cards.
    /// </summary>
    public partial class CardsUserOperationsView : UserControl
    {
        public CardsUserOperationsView()
        {
            InitializeComponent();
        }
    }
}
