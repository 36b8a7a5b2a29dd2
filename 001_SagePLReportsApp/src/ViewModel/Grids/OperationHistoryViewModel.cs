using Sage.PL.Reports.Common;
using Sage.PL.Reports.Common.AsyncCommand;
using Sage.PL.Reports.Common.Language.MainManager;
using System.Threading.Tasks;
using System.Windows.Input;


namespace Sage.PL.Reports.App.ViewModel.Grids
{
    /// <summary>
    /// View model for the operation history screen. For now it only exposes translations and the
    /// load and unload commands.
    /// </summary>
    public class OperationHistoryViewModel : IViewModel
    {
        public OperationHistoryViewModel(ILanguageManager languageManager)
        {
            LanguageManager = languageManager;

            LoadedCommand = new AwaitableCommand(Loaded, false);
            UnloadedCommand = new AwaitableCommand(Unloaded, false);
        }



        #region Command


        /// <summary>
        /// Komenda uruchamiana po otwarciu okna
        /// </summary>
        public ICommand LoadedCommand { get; set; }

        /// <summary>
        /// Komenda uruchamiana po zamknięciu okna
        /// </summary>
        public ICommand UnloadedCommand { get; set; }


        #endregion


        #region Manager

        /// <summary>
        /// Tłumacznie elementów
        /// </summary>
        public ILanguageManager LanguageManager { get; }

        #endregion

        #region Commmand METHOD


        /// <summary>
        /// Metoda, którą wykonujemy po załadowaniu okna
        /// </summary>
        private Task Loaded(object arg)
        {
            // Nothing to do on load yet. A completed task lets the awaitable command finish at
            // once.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Metoda, którą wykonujemy po zamknięciu okna
        /// </summary>
        private Task Unloaded(object arg)
        {
            // Nothing to release on unload yet.
            return Task.CompletedTask;
        }




        #endregion


    }
}
