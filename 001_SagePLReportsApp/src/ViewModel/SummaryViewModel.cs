/*
 * Shows the summary of the current user's started job and collects worker notes for it. Loaded
 * reloads the started job together with its finished and planned jobs. It also hides or shows the
 * quantity entry fields according to a setting. When notes are required, the rotten quantity is
 * non-zero and there are no comments yet, Loaded opens note selection. ShowNotesSelection offers
 * notes for the selected operation, falling back to all notes, and saves the chosen one to the
 * finished job. It reopens itself while that requirement is still unmet. NewOperationCommand moves
 * to the work card view when the order's status allows it.
 */
using Sage.PL.Reports.Common;
using Sage.PL.Reports.Common.AsyncCommand;
using Sage.PL.Reports.Common.Language.MainManager;
using Sage.PL.Reports.Common.Navigation;
using Sage.PL.Reports.DialogBox.Interface;
using Sage.PL.Reports.Model;
using Sage.PL.Reports.Model.Notes;
using Sage.PL.Reports.Model.Utils;
using Sage.PL.Reports.Services.Interfaces;
using Sage.PL.Reports.Services.Interfaces.Navigation;
using Sage.PL.Reports.Services.Interfaces.Orders;
using Sage.PL.Reports.Services.Interfaces.Settings;
using Sage.PL.Reports.Services.Interfaces.User;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Sage.PL.Reports.Services.Interfaces.Keyboards;

namespace Sage.PL.Reports.App.ViewModel
{
    public class SummaryViewModel : NotifyPropertyChanged, IViewModel
    {
        public AwaitableCommand LoadedCommand { get; set; }
        public AwaitableCommand UnloadedCommand { get; set; }
        public ICommand NewOperationCommand { get; set; }
        public ICommand AddNoteCommand { get; set; }
        public AwaitableCommand ShowKeyboardForNoteCommand { get; set; }

        private readonly IJobService _jobService;
        private readonly IWorkerNotesService _workerNotesService;
        private readonly INavigationService _navigationService;
        private readonly INumericKeyboardServices _numericKeyboardServices;
        private readonly ISettingsService _settingsService;

        private readonly IDialogService _dialogService;

        /// <summary>
        /// Private backing store for IsAvailableDataEntry. It is written only through the public
        /// property, so the change notification fires.
        /// </summary>
        private Visibility _isAvailableDataEntry { get; set; }
        public Visibility IsAvailableDataEntry
        {
            get => _isAvailableDataEntry;
            set
            {
                _isAvailableDataEntry = value;
                OnPropertyChanged();
            }
        }

        public IUserRepository UserRepository { get; }
        public IOrderRepository OrderRepository { get; }
        public ILanguageManager LanguageManager { get; }

        public SummaryViewModel(IUserRepository userRepository, IOrderRepository orderRepository,
            IJobService jobService, IDialogService dialogService, IWorkerNotesService workerNotesService,
            ICleanerService cleanerService, INavigationService navigationService,
            ILanguageManager languageManager, IOrderService orderService,
            INumericKeyboardServices numericKeyboardServices, ISettingsService settingsService)
        {
            // The add-note button and the required-note check in Loaded both open the same
            // selection flow.
            AddNoteCommand = new AwaitableCommand(ShowNotesSelection);

            UserRepository = userRepository;
            OrderRepository = orderRepository;
            LanguageManager = languageManager;
            _jobService = jobService;
            _dialogService = dialogService;
            _workerNotesService = workerNotesService;
            _navigationService = navigationService;
            _numericKeyboardServices = numericKeyboardServices;
            _settingsService = settingsService;

            // The keyboard button on a note row hands off to the job service, which adds a typed
            // note to the finished job.
            ShowKeyboardForNoteCommand = new AwaitableCommand(() =>
            {
                _jobService.AddNoteToFinishedJob();
                return Task.CompletedTask;
            });

            NewOperationCommand = new MyRelayCommand(x =>
            {
                // Ignored while a dialog is open, so the note dialog cannot be bypassed by
                // starting a new operation.
                if (dialogService.IsDialogOpen)
                {
                    return;
                }

                // Only Item1 of the status tuple decides navigation. CleanSelectedOperation runs
                // whether or not the view changes.
                if (orderService.CheckStatus(OrderRepository.SelectedOrder).Item1)
                {
                    _navigationService.SetViewCommand.Execute("WorkCardView");
                }

                cleanerService.CleanSelectedOperation();
            });

            LoadedCommand = new AwaitableCommand(Loaded);

            UnloadedCommand = new AwaitableCommand(Unloaded);
        }

        private Task Loaded(object arg)
        {
            // Requires SelectedUser and its StartedJob to be non-null. The job is reloaded by id
            // so that FinishedJob values such as QTYRotten and Comments are current.
            UserRepository.SelectedUser.StartedJob =
                _jobService.GetStartedJobWithWithFinshedJobAndPlanedJobById(UserRepository.SelectedUser.StartedJob.Id);

            if (_settingsService.GetSettingHideGoodAndBadQuantityFields())
            {
                IsAvailableDataEntry = Visibility.Collapsed;
            }
            else
            {
                IsAvailableDataEntry = Visibility.Visible;
            }

            // Example: with notes required, QTYRotten 3 and empty Comments, note selection opens.
            // With QTYRotten 0 it does not.
            if (_settingsService.GetSettingRequireNotes() && UserRepository.SelectedUser.StartedJob.FinishedJob.QTYRotten != 0 &&
                String.IsNullOrEmpty(UserRepository.SelectedUser.StartedJob.FinishedJob.Comments))
            {
                // Not awaited, so Loaded goes on to close the numeric keyboard while the selection
                // view is open.
                ShowNotesSelection().ConfigureAwait(true);
            }

            return _numericKeyboardServices.Close();
        }

        private Task Unloaded(object arg)
        {
            return Task.CompletedTask;
        }

        private async Task ShowNotesSelection()
        {
            List<WorkerNote> notes = new List<WorkerNote>();
            // When an operation is selected, only notes linked to that operation's id are offered.
            if (OrderRepository.SelectedOperation != null)
            {
                notes = _workerNotesService.GetAllNotesOperation().ToList()
                    .Where(x => x.Operation.Id == OrderRepository.SelectedOperation.OperationId).Select(x =>
                        x.Notes).ToList();
            }

            // Falls back to the full note list when no operation is selected or no notes are
            // linked to it.
            if (notes.Count == 0)
            {
                notes = _workerNotesService.GetNotes().ToList();
            }

            var selections = notes.Select(x => new SelectionItem(x.Note, x, false)).ToList();

            // Presents the notes in the selection view. The first column uses a template that puts
            // a keyboard button on each note row.
            var param = new SelectionParam(list =>
                    Application.Current.Resources["SummaryView"] as NavigationDataTemplate)
                { FirstColumn = 1, ItemSource = selections, FirstColumnItemTemplate = Application.Current.FindResource("ShowNoteKeyboardButtonDataTemplate") as DataTemplate };

            // Awaits the user's choice. A null result skips saving and returning.
            var workerNote = await _navigationService.ShowSelectionView<WorkerNote>(param, likeDialog: true,
                showBackAndCancelButton: true);

            if (workerNote != null)
            {
                var isAdded =
                    _workerNotesService.AddNoteToFinishedJob(workerNote,
                        UserRepository.SelectedUser?.StartedJob?.FinishedJobId ?? -1);

                if (!isAdded)
                {
                    _dialogService.ShowMessage(LanguageManager.CommonManager.ProblemWithAddingNotes ?? string.Empty);
                }

                _navigationService.ReturnCommand.Execute(null);
            }

            // Rechecks against a freshly loaded job, because a saved note only shows up in the
            // reloaded Comments. A failed save, or a null selection, reopens the dialog
            // recursively until a note is stored or the requirement no longer holds.
            if(_settingsService.GetSettingRequireNotes() && UserRepository.SelectedUser.StartedJob.FinishedJob.QTYRotten != 0 
                && string.IsNullOrEmpty(_jobService.GetStartedJobWithWithFinshedJobAndPlanedJobById(UserRepository.SelectedUser.StartedJob.Id).FinishedJob.Comments))
                await ShowNotesSelection().ConfigureAwait(true);

        }

    }
}
