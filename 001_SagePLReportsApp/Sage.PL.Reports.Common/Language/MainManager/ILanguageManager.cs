using System.Windows.Input;

namespace Sage.PL.Reports.Common.Language.MainManager
{
    /// <summary>
    /// The panel's current language and its texts.
    /// </summary>
    public interface ILanguageManager
    {
        Language Language { get; }

        /// <summary>
        /// Switches to the Language given as parameter and sends a LanguageChangedMessage.
        /// </summary>
        ICommand SetLanguageCommand { get; }

        CommonManager CommonManager { get; }

        MainManager MainManager { get; }
    }
}
