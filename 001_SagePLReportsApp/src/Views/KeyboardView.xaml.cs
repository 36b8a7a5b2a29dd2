/*
 * Code-behind for the on-screen alphanumeric keyboard; its constructor only loads the XAML layout.
 */
using System.Windows.Controls;

namespace Sage.PL.Reports.App.Views
{
    /// <summary>
    /// On-screen alphanumeric keyboard.
    /// </summary>
    public partial class KeyboardView : UserControl
    {
        public KeyboardView()
        {
            InitializeComponent();
        }
    }
}
