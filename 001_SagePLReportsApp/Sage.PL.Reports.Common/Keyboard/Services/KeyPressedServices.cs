/*
 * Passes reads and writes of the focused field on to FocusedInput and trims text for the
 * keyboard's delete keys.
 */
using Sage.PL.Reports.Common.Barcodes;
using Sage.PL.Reports.Keyboard.Interfaces;

namespace Sage.PL.Reports.Keyboard.Services
{
    /// <summary>
    /// Types into and reads from the focused text field.
    /// </summary>
    public class KeyPressedServices : IKeyPressedServices
    {
        public void InputTextToFocusedControl(string text)
        {
            FocusedInput.SetText(text);
        }

        public string GetTextFromFocusedControl()
        {
            return FocusedInput.GetText();
        }

        public string RemoveLastChar(string text, bool removeAll)
        {
            // A null or empty text returns empty here, before Substring could fail; "abc" with
            // removeAll false gives "ab".
            if (removeAll || string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            return text.Substring(0, text.Length - 1);
        }
    }
}
