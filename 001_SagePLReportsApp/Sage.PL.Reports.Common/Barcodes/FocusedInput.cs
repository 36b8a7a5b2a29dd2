using System.Windows.Controls;

namespace Sage.PL.Reports.Common.Barcodes
{
    /// <summary>
    /// The text field that has keyboard focus: a keyboard-wedge barcode scanner and the on-screen
    /// keyboards both type into it. Call on the UI thread.
    /// </summary>
    public static class FocusedInput
    {
        private static TextBox TextBox => System.Windows.Input.Keyboard.FocusedElement as TextBox;

        public static string GetText()
        {
            return TextBox?.Text ?? string.Empty;
        }

        /// <summary>
        /// Replaces the text, moves the caret to its end and passes the text on to the field's
        /// binding at once.
        /// </summary>
        public static void SetText(string text)
        {
            var textBox = TextBox;
            if (textBox == null)
            {
                return;
            }

            textBox.Text = text;
            textBox.CaretIndex = textBox.Text.Length;
            textBox.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
        }
    }
}
