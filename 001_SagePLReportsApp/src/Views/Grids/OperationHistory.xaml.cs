using System.Windows.Controls;

namespace Sage.PL.Reports.App.Views.Grids
{
    /// <summary>
    /// Interaction logic for OperationHistory.xaml
    /// </summary>
    public partial class OperationHistory : UserControl
    {
        /// <summary>
        /// The grid content comes from the XAML DataGrid; nothing is added here.
        /// </summary>
        public OperationHistory()
        {
            InitializeComponent();
        }
    }
}
