namespace Sage.PL.Reports.Services.Interfaces
{
    /// <summary>
    /// Opens and closes the on-screen alphanumeric keyboard; the shell shows it while
    /// IsKeyboardOpen is true.
    /// </summary>
    public interface IKeyboardServices
    {
        bool IsKeyboardOpen { get; }

        void ShowKeyboard();

        /// <summary>
        /// The parameter (a command parameter when bound) is not used.
        /// </summary>
        void CloseKeyboard(object parameter = null);
    }
}
