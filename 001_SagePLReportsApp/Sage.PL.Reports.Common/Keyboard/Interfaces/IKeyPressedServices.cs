namespace Sage.PL.Reports.Keyboard.Interfaces
{
    /// <summary>
    /// Reads and writes the text of the control that has keyboard focus, for the on-screen
    /// keyboards.
    /// </summary>
    public interface IKeyPressedServices
    {
        /// <summary>
        /// Replaces the focused control's text.
        /// </summary>
        void InputTextToFocusedControl(string text);

        /// <summary>
        /// The focused control's text, or an empty string when no text field has the focus.
        /// </summary>
        string GetTextFromFocusedControl();

        /// <summary>
        /// The text without its last character, or an empty string when removeAll is true.
        /// </summary>
        string RemoveLastChar(string text, bool removeAll);
    }
}
