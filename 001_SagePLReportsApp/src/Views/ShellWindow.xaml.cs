using System.Windows;

namespace Sage.PL.Reports.App.Views
{
    /// <summary>
    /// The panel's one window: top bar, the current screen and the on-screen keyboards.
    /// </summary>
    public partial class ShellWindow : Window
    {
        public ShellWindow()
        {
            InitializeComponent();
        }
    }
}
