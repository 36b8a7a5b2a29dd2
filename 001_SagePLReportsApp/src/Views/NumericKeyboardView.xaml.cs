using System.Windows.Controls;

namespace Sage.PL.Reports.App.Views
{
    /// <summary>
    /// On-screen numeric (calculator) keyboard.
    /// </summary>
    public partial class NumericKeyboardView : UserControl
    {
        public NumericKeyboardView()
        {
            InitializeComponent();
        }
    }
}
