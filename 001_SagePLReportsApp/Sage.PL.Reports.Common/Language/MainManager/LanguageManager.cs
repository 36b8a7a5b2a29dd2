/*
 * Holds the panel's current language and switches it on command. SetLanguage stores the new value,
 * has both text groups re-raise their properties, then sends a LanguageChangedMessage on the
 * injected messenger. The text groups read Language back through this instance on every property
 * get.
 */
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using Sage.PL.Reports.Common.Language.Message;

namespace Sage.PL.Reports.Common.Language.MainManager
{
    /// <summary>
    /// Holds the current language (Polish at start). The message goes through the injected
    /// messenger, the same instance the view models receive from the container.
    /// </summary>
    public class LanguageManager : NotifyPropertyChanged, ILanguageManager
    {
        private readonly IMessenger _messenger;
        private Language _language;

        public LanguageManager(IMessenger messenger)
        {
            _messenger = messenger;
            // Both groups get this instance here, so their Text calls always read this manager's
            // Language.
            CommonManager = new CommonManager(this);
            MainManager = new MainManager(this);
            // The command parameter is cast to Language, so it must be a boxed Language value.
            SetLanguageCommand = new MyRelayCommand(language => SetLanguage((Language)language));
        }

        public Language Language
        {
            get => _language;
            private set
            {
                _language = value;
                OnPropertyChanged();
            }
        }

        public ICommand SetLanguageCommand { get; }

        public CommonManager CommonManager { get; }

        public MainManager MainManager { get; }

        private void SetLanguage(Language language)
        {
            // Language is set before the refreshes so that bindings re-reading the texts get the
            // new form. The message goes last, so its receivers see the new language too.
            Language = language;
            CommonManager.Refresh();
            MainManager.Refresh();
            _messenger.Send(new LanguageChangedMessage());
        }
    }
}
