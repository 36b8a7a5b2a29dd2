namespace Sage.PL.Reports.Common.Language.MainManager
{
    /// <summary>
    /// Base of the text groups: each text property returns its Polish or English form for the
    /// current language.
    /// </summary>
    public abstract class TextManager : NotifyPropertyChanged
    {
        private readonly ILanguageManager _languageManager;

        protected TextManager(ILanguageManager languageManager)
        {
            _languageManager = languageManager;
        }

        protected string Text(string polish, string english)
        {
            return _languageManager.Language == Language.English ? english : polish;
        }

        /// <summary>
        /// Tells the bindings to read every text again.
        /// </summary>
        internal void Refresh()
        {
            OnPropertyChanged(string.Empty);
        }
    }
}
