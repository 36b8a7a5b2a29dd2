using System.Threading.Tasks;
using Sage.PL.Reports.Common.AsyncCommand;
using Sage.PL.Reports.Common.Navigation;
using Sage.PL.Reports.Model;
using Sage.PL.Reports.Model.Utils;

namespace Sage.PL.Reports.Services.Interfaces.Navigation
{
    /// <summary>
    /// The screen the shell shows, with its history for return and home. Every change of the screen
    /// sends a ViewChangedMessage.
    /// </summary>
    public interface INavigationService
    {
        /// <summary>
        /// Setting a new screen records the one shown before in the history; null is ignored.
        /// </summary>
        NavigationDataTemplate SelectedView { get; set; }

        /// <summary>
        /// Shows the screen given as a NavigationDataTemplate or by its resource key.
        /// </summary>
        AwaitableCommand SetViewCommand { get; }

        /// <summary>
        /// Goes back to the screen shown before.
        /// </summary>
        AwaitableCommand ReturnCommand { get; }

        /// <summary>
        /// Empties the history and shows the main menu; while FromWorkCard is set it goes back to the
        /// work card instead.
        /// </summary>
        AwaitableCommand HomeCommand { get; }

        string Title { get; set; }

        /// <summary>
        /// The work card opened the screens shown now; cleared when the work card, the main menu or
        /// the login screen is shown.
        /// </summary>
        bool FromWorkCard { get; set; }

        /// <summary>
        /// Shows the selection screen with the parameter's items and gives back the chosen item, or
        /// the default when the screen is left without a choice. Shown like a dialog, the selection
        /// screen is not kept in the history. Without back and cancel buttons, return and home do
        /// nothing while it is shown. The caller decides where to go after the choice.
        /// </summary>
        Task<T> ShowSelectionView<T>(SelectionParam selectionParam, bool likeDialog = false, bool showBackAndCancelButton = false);

        /// <summary>
        /// Shows the documentation screen, which reads what to show from IDocumentService.
        /// </summary>
        void GoToDocumentation(GetDocumentationFor getDocumentationFor);
    }
}
