/*
 * Picks button captions from DialogParams and the language texts, then shows a DialogWindow
 * modally on the UI thread. It counts open dialogs while one is shown and maps the window's true,
 * false or null answer to a DialogResult.
 */
using System.Windows;
using Sage.PL.Reports.Common.Language.MainManager;
using Sage.PL.Reports.DialogBox.Enum;
using Sage.PL.Reports.DialogBox.Interface;

namespace Sage.PL.Reports.DialogBox.Services
{
    /// <summary>
    /// Shows each dialog as a modal window on the UI thread, whichever thread calls. Button
    /// captions follow the panel's language.
    /// </summary>
    public class DialogService : IDialogService
    {
        private readonly ILanguageManager _languageManager;
        private int _openDialogs;

        public DialogService(ILanguageManager languageManager)
        {
            _languageManager = languageManager;
        }

        public bool IsDialogOpen => _openDialogs > 0;

        public void ShowMessage(string text)
        {
            ShowDialog(new DialogParams { Text = text });
        }

        public void ShowMessage(DialogParams dialogParams)
        {
            ShowDialog(dialogParams);
        }

        public DialogResult ShowDialog(DialogParams dialogParams)
        {
            var dispatcher = Application.Current.Dispatcher;
            if (!dispatcher.CheckAccess())
            {
                // A caller on another thread waits here until the UI thread has run the whole
                // method and returned its answer.
                return dispatcher.Invoke(() => ShowDialog(dialogParams));
            }

            var texts = _languageManager.CommonManager;
            var buttons = dialogParams.DialogButtons;
            // YesButtonText overrides the affirmative caption of every dialog; without it, a YesNo
            // dialog shows the Yes text and the others show a literal OK.
            var affirmative = dialogParams.YesButtonText ?? (buttons == DialogButtons.YesNo ? texts.Yes : "OK");
            var negative = buttons == DialogButtons.YesNo ? texts.No : buttons == DialogButtons.OkCancel ? texts.Cancel : null;

            bool? answer;
            _openDialogs++;
            try
            {
                answer = new DialogWindow(dialogParams, affirmative, negative).ShowDialog();
            }
            finally
            {
                // Lowered in finally, so IsDialogOpen falls back even when creating or showing the
                // window throws.
                _openDialogs--;
            }

            switch (buttons)
            {
                case DialogButtons.OkCancel:
                    // Closing the window without a button leaves the answer null, which counts as
                    // Cancel or No; an OK dialog answers Ok either way.
                    return answer == true ? DialogResult.Ok : DialogResult.Cancel;
                case DialogButtons.YesNo:
                    return answer == true ? DialogResult.Yes : DialogResult.No;
                default:
                    return DialogResult.Ok;
            }
        }
    }
}
