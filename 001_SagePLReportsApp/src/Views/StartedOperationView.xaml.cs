using System.Windows.Controls;

namespace Sage.PL.Reports.App.Views
{
    /// <summary>
    /// The started operation: good and scrap quantity, stop or finish.
    /// </summary>
    public partial class StartedOperationView : UserControl
    {
        public StartedOperationView()
        {
            InitializeComponent();
        }
    }
}
