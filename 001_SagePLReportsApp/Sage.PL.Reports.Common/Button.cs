using System.Windows;

namespace Sage.PL.Reports.Common
{
    /// <summary>
    /// Button that never takes keyboard focus, for on-screen keyboards and dialogs: a tap leaves
    /// the focus in the field being typed or scanned into.
    /// </summary>
    public class Button : System.Windows.Controls.Button
    {
        static Button()
        {
            FocusableProperty.OverrideMetadata(typeof(Button), new FrameworkPropertyMetadata(false));
        }
    }
}
