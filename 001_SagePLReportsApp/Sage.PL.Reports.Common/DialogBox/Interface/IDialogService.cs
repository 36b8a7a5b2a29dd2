using Sage.PL.Reports.DialogBox.Enum;

namespace Sage.PL.Reports.DialogBox.Interface
{
    /// <summary>
    /// Modal dialogs of the panel. Each call returns once the dialog has closed.
    /// </summary>
    public interface IDialogService
    {
        bool IsDialogOpen { get; }

        void ShowMessage(string text);

        void ShowMessage(DialogParams dialogParams);

        DialogResult ShowDialog(DialogParams dialogParams);
    }
}
