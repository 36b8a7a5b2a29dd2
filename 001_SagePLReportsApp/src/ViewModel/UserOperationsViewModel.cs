/*
 * Shows the selected user's jobs as cards, each with an action button, and lets the user start,
 * continue or finish them. Loaded runs GetOperations on a worker thread, which reads the jobs and
 * started jobs for the user, filters them through the job service, builds each card's button, and
 * publishes Jobs. It then adds a top-bar button that swaps between the grid and cards views. Card
 * buttons route Planned and Started jobs to GoToOperation and Stopped jobs to Finish. Four
 * per-status flags drive the show/hide toggles. RefreshView reloads by calling Unloaded and then
 * Loaded.
 */
namespace Sage.PL.Reports.App.ViewModel
{
    #region

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using Common;
    using Common.AsyncCommand;
    using Common.EventBinding;
    using Common.ExceptionHandling;
    using Common.Language.MainManager;
    using Common.Navigation;
    using DialogBox;
    using DialogBox.Interface;
    using DialogBox.Enum;
    using Model;
    using Model.DataLayer.Job;
    using Model.Operations;
    using Model.Utils;
    using Services;
    using Services.Api.Navigator;
    using Services.Interfaces;
    using Services.Interfaces.Api.Navigator;
    using Services.Interfaces.Keyboards;
    using Services.Interfaces.Machines;
    using Services.Interfaces.Navigation;
    using Services.Interfaces.Orders;
    using Services.Interfaces.User;
    using Services.Services.Machines;
    using Services.Services.Orders;
    using Services.Services.User;

    #endregion

    /// <summary>
    /// Holds the list and the filter state between Loaded and Unloaded, and hands selections to the
    /// order, machine and user repositories before navigating away.
    /// </summary>
    public class UserOperationsViewModel : BindableBase, IViewModel
    {
        private readonly IJobService _jobService;

        private readonly IMachineCenterRepository _machineCenterRepository;

        private readonly IOrderService _orderService;

        private readonly IDialogService _dialogService;

        private readonly IPmfViewRegistry _pmfViewRegistry;

        private readonly IOrderRepository _orderRepository;

        private readonly INavigationService _navigationService;

        /// <summary>
        /// Starts as an empty collection, so Loaded can count it even when GetOperations fails
        /// before assigning a new one.
        /// </summary>
        private ObservableCollection<PlannedJob> _jobs = new ObservableCollection<PlannedJob>();

        /// <summary>
        /// These four flags are per-status filters that SetJobVisibility toggles. Their default
        /// value is Visible, the first member of the enum, and GetOperations resets all four to
        /// Visible on every load.
        /// </summary>
        private Visibility _plannedVisibility;

        private Visibility _startedVisibility;

        private Visibility _stoppedVisibility;

        private Visibility _finishedVisibility;

        private Visibility _progressBarVisibility;

        private Visibility _emptyJobVisibility;

        public UserOperationsViewModel(IJobService jobService, IUserRepository userRepository,
            IOrderRepository orderRepository,
            INavigationService navigationService, IMachineCenterRepository machineCenterRepository,
            IOrderService orderService,
            INumericKeyboardServices numericKeyboardServices, ILanguageManager languageManager,
            IDialogService dialogService, IPmfViewRegistry pmfViewRegistry)
        {
            _navigationService = navigationService;
            _orderRepository = orderRepository;
            NumericKeyboardServices = numericKeyboardServices;
            LanguageManager = languageManager;
            _jobService = jobService;
            _machineCenterRepository = machineCenterRepository;
            _orderService = orderService;
            _dialogService = dialogService;
            _pmfViewRegistry = pmfViewRegistry;
            UserRepository = userRepository;
            // Every handler is wrapped the same way, so the view can bind each command and pass it
            // the clicked job or status as the parameter.
            LoadedCommand = new AwaitableCommand(Loaded, false);
            UnloadedCommand = new AwaitableCommand(Unloaded, false);
            FinishCommand = new AwaitableCommand(Finish, false);
            GoToOperationCommand = new AwaitableCommand(GoToOperation, false);
            SetJobVisibilityCommand = new AwaitableCommand(SetJobVisibility, false);
        }

        public ICommand LoadedCommand { get; set; }

        public ICommand UnloadedCommand { get; set; }

        public ICommand GoToOperationCommand { get; set; }

        public ICommand FinishCommand { get; set; }

        public ICommand SetJobVisibilityCommand { get; set; }

        public Visibility ProgressBarVisibility
        {
            get => _progressBarVisibility;
            set
            {
                _progressBarVisibility = value;
                OnPropertyChanged(nameof(ProgressBarVisibility));
            }
        }

        public Visibility EmptyJobVisibility
        {
            get => _emptyJobVisibility;
            set
            {
                _emptyJobVisibility = value;
                OnPropertyChanged(nameof(EmptyJobVisibility));
            }
        }

        public IUserRepository UserRepository { get; }

        public ILanguageManager LanguageManager { get; }

        public INumericKeyboardServices NumericKeyboardServices { get; }

        /// <summary>
        /// Callers replace the whole collection instead of changing it in place, so the setter's
        /// change notification is what makes the view rebind.
        /// </summary>
        public ObservableCollection<PlannedJob> Jobs
        {
            get => _jobs;
            set
            {
                _jobs = value;
                OnPropertyChanged(nameof(Jobs));
            }
        }

        /// <summary>
        /// The progress bar stays up while GetOperations runs. The empty-list indicator is decided
        /// only after the load, from whatever Jobs holds by then.
        /// </summary>
        private async Task Loaded(object arg)
        {
            ProgressBarVisibility = Visibility.Visible;
            // If the load throws, the handler inside GetOperations shows the message and Jobs
            // keeps its previous collection, which after Unloaded is empty.
            await Task.Run(GetOperations);
            if (Jobs.Count() == 0)
                EmptyJobVisibility = Visibility.Visible;
            else
                EmptyJobVisibility = Visibility.Hidden;
            ProgressBarVisibility = Visibility.Hidden;

            // The top-bar button is installed after each load and replaces any earlier one.
            // Unloaded sets it back to null.
            ButtonDescription switchViewButtonDescription = new ButtonDescription();
            switchViewButtonDescription.VectorIconPath =
                "M21.47,4.35L20.13,3.79V12.82L22.56,6.96C22.97,5.94 22.5,4.77 21.47,4.35M1.97,8.05L6.93,20C7.24,20.77 7.97,21.24 8.74,21.26C9,21.26 9.27,21.21 9.53,21.1L16.9,18.05C17.65,17.74 18.11,17 18.13,16.26C18.14,16 18.09,15.71 18,15.45L13,3.5C12.71,2.73 11.97,2.26 11.19,2.25C10.93,2.25 10.67,2.31 10.42,2.4L3.06,5.45C2.04,5.87 1.55,7.04 1.97,8.05M18.12,4.25A2,2 0 0,0 16.12,2.25H14.67L18.12,10.59";
            switchViewButtonDescription.Command = new AwaitableCommand(SwitchView, false);
            _pmfViewRegistry.ExtraButtonOnTopBar = switchViewButtonDescription;
        }

        /// <summary>
        /// Clears the list, shows the empty indicator and removes the top-bar button. RefreshView
        /// depends on this reset happening before Loaded runs.
        /// </summary>
        private Task Unloaded(object arg)
        {
            Jobs = new ObservableCollection<PlannedJob>();
            EmptyJobVisibility = Visibility.Visible;
            _pmfViewRegistry.ExtraButtonOnTopBar = null;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Ignores any parameter that is not a PlannedJob. Otherwise it marks the job completed,
        /// rebuilds its button, which is collapsed for Completed, and files the card under the
        /// Completed filter.
        /// </summary>
        private Task Finish(object startedOperation)
        {
            if (startedOperation is PlannedJob job)
            {
                _jobService.CheckIsCompleted(job);
                job.OperationCompleted = true;
                job.JobStatus = JobStatus.Completed;
                SetButtonDescription(job);
                // If the Completed filter is currently toggled off, the finished card gets
                // Collapsed and is dropped by the next line.
                job.ButtonDescription.ContainerVisibility = _finishedVisibility;
                // Keeps only cards whose container is Visible. Cards hidden by any status toggle
                // are removed as well and only come back on the next load.
                Jobs = Jobs.Where(c => c.ButtonDescription.ContainerVisibility == Visibility.Visible)
                    .ToObservableCollection();
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Re-reads the clicked job from the store by job id and user id, so a card that is out of
        /// date is caught before anything is selected. Every path that does not return early,
        /// including a parameter that is not a job, Stopped or Completed jobs, and any exception,
        /// ends in a refresh.
        /// </summary>
        private Task GoToOperation(object arg)
        {
            if (arg is not null && arg is PlannedJob job)
                try
                {
                    // Without the reporting permission, a message is shown and the method returns
                    // with no refresh. A null localized text falls back to an empty string.
                    if (!UserRepository.IsPermitted<bool>(permission => permission.OperationReporting, false))
                    {
                        _dialogService.ShowMessage(LanguageManager.CommonManager.NoAuthorizationToReportAnOperation ??
                                                   "");
                        return Task.CompletedTask;
                    }

                    // A null result means the job no longer belongs to this user in that state.
                    // The dialog reports it as cancelled and the view reloads.
                    PlannedJob jobFromDB = _jobService.GetUserOperationByPlannedJobId(job.Id, UserRepository.SelectedUser.ID);
                    if (jobFromDB is null)
                    {

                        _dialogService.ShowDialog(new DialogParams
                        {
                            DialogButtons = DialogButtons.OK,
                            Text = LanguageManager.CommonManager.WarningTheOperationStatusHasBeenChangedToCanceled
                                   + " \n " + LanguageManager.CommonManager.TheViewWillBeRefreshed,
                            YesButtonText = "Ok"
                        });
                        // The refresh is started but not awaited, so the command finishes before
                        // the reload completes.
                        RefreshView().ConfigureAwait(false);
                        return Task.CompletedTask;
                    }

                    // Null-conditional access passes a null id when the job has no operation or
                    // order.
                    _orderRepository.SelectedOrder =
                        _orderService.GetOrder(null, jobFromDB?.OrderOperation?.Order?.ID);
                    if (jobFromDB.JobStatus == JobStatus.Planned)
                    {
                        if (jobFromDB.MachineID != null)
                        {
                            Machine machine = _jobService.GetMachineById(jobFromDB.MachineID.Value);
                            // When the machine belongs to a center, the merged entry has to match
                            // both the machine and the center. Otherwise the machine id alone is
                            // enough. FirstOrDefault leaves the selection null when nothing
                            // matches.
                            if (machine?.MachineCenter is not null)
                                _machineCenterRepository.SelectedMergedMachines =
                                    _machineCenterRepository.MergedMachinesCollection.FirstOrDefault(xx =>
                                        xx.Machine.ID == jobFromDB.MachineID &&
                                        xx.MachineCenter.ID == machine.MachineCenter.ID);
                            else
                                _machineCenterRepository.SelectedMergedMachines =
                                    _machineCenterRepository.MergedMachinesCollection.FirstOrDefault(xx =>
                                        xx.Machine.ID == jobFromDB.MachineID);
                        }
                        else
                        {
                            _machineCenterRepository.SelectedMergedMachines = null;
                        }

                        // Only the first element of the status tuple is checked. When it is false,
                        // the operation is still selected, but the view reloads instead of opening
                        // the work card.
                        if (_orderService.CheckStatus(_orderRepository.SelectedOrder).Item1)
                        {
                            _orderRepository.SelectedOperation = jobFromDB.OrderOperation;
                            _navigationService.SetViewCommand.Execute("WorkCardView");
                        }
                        else
                        {
                            _orderRepository.SelectedOperation = jobFromDB.OrderOperation;
                            RefreshView().ConfigureAwait(false);
                        }

                        return Task.CompletedTask;
                    }
                    else if (jobFromDB.JobStatus == JobStatus.Started)
                    {
                        // The started job is fetched by the id on the reloaded job. Its machine is
                        // matched by machine id only, not by center.
                        StartedJob startedJob = _jobService.GetStartedJobWithWithFinshedJobAndPlanedJobById(jobFromDB.StartedJob.Id);
                        if (startedJob?.MachineID != null)
                            _machineCenterRepository.SelectedMergedMachines =
                                _machineCenterRepository.MergedMachinesCollection.FirstOrDefault(xx =>
                                    xx.Machine.ID == startedJob.MachineID);
                        else
                            _machineCenterRepository.SelectedMergedMachines = null;
                        // StartedOperationView relies on the user's StartedJob and the selected
                        // operation having been set before navigation.
                        UserRepository.SelectedUser.StartedJob = startedJob;

                        _orderRepository.SelectedOperation = jobFromDB.OrderOperation;
                        _navigationService.SetViewCommand.Execute("StartedOperationView");
                        return Task.CompletedTask;
                    }
                }
                catch (Exception e)
                {
                    // After the message, control falls through to the refresh below.
                    _dialogService.ShowMessage(e.Message);
                }

            RefreshView().ConfigureAwait(false);
            return Task.CompletedTask;
        }

        /// <summary>
        /// A parameter that is null or not a JobStatus does nothing. A toggle flips Collapsed to
        /// Visible and any other value to Collapsed. For example, the first Planned click after a
        /// load turns Visible into Collapsed and hides every planned card.
        /// </summary>
        private Task SetJobVisibility(object arg)
        {
            if (arg == null) return Task.CompletedTask;
            Visibility visibility = Visibility.Visible;
            if (arg is JobStatus)
            {
                JobStatus status = (JobStatus)arg;
                switch (status)
                {
                    case JobStatus.Planned:
                        _plannedVisibility = _plannedVisibility == Visibility.Collapsed
                            ? Visibility.Visible
                            : Visibility.Collapsed;
                        visibility = _plannedVisibility;
                        break;
                    case JobStatus.Started:
                        _startedVisibility = _startedVisibility == Visibility.Collapsed
                            ? Visibility.Visible
                            : Visibility.Collapsed;
                        visibility = _startedVisibility;
                        break;
                    case JobStatus.Stopped:
                        _stoppedVisibility = _stoppedVisibility == Visibility.Collapsed
                            ? Visibility.Visible
                            : Visibility.Collapsed;
                        visibility = _stoppedVisibility;
                        break;
                    case JobStatus.Completed:
                        _finishedVisibility = _finishedVisibility == Visibility.Collapsed
                            ? Visibility.Visible
                            : Visibility.Collapsed;
                        visibility = _finishedVisibility;
                        break;
                }

                // Only cards of the toggled status change. For a status outside the four cases,
                // the variable keeps its initial Visible, so matching cards are shown.
                foreach (PlannedJob c in Jobs.Where(c => c.JobStatus == status))
                    c.ButtonDescription.ContainerVisibility = visibility;
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Swaps the grid and cards views by comparing the current view with the templates in
        /// application resources, going back once, and then opening the other view. If neither
        /// template matches, nothing happens. Exceptions go to the shared handler.
        /// </summary>
        private async Task SwitchView()
        {
            try
            {
                if (_navigationService.SelectedView ==
                    (NavigationDataTemplate)Application.Current.Resources["GridUserOperationsView"])
                {
                    await _navigationService.ReturnCommand.ExecuteAsync(null);
                    await _navigationService.SetViewCommand.ExecuteAsync("CardsUserOperationsView");
                }
                else if (_navigationService.SelectedView ==
                         (NavigationDataTemplate)Application.Current.Resources["CardsUserOperationsView"])
                {
                    await _navigationService.ReturnCommand.ExecuteAsync(null).ConfigureAwait(true);
                    await _navigationService.SetViewCommand.ExecuteAsync("GridUserOperationsView").ConfigureAwait(true);
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.Handle(e);
            }
        }

        private async Task RefreshView()
        {
            await Unloaded(null);
            await Loaded(null);
        }

        /// <summary>
        /// Runs on a worker thread from Loaded. Resetting the four flags first makes every card
        /// start visible, which matches the ContainerVisibility state that Finish and
        /// SetJobVisibility build on.
        /// </summary>
        private void GetOperations()
        {
            try
            {
                _finishedVisibility = Visibility.Visible;
                _plannedVisibility = Visibility.Visible;
                _startedVisibility = Visibility.Visible;
                _stoppedVisibility = Visibility.Visible;
                ICollection<PlannedJob> jobs = GetOperationsFromDb();

                foreach (PlannedJob plannedJob in jobs)
                {
                    // A missing operation id becomes 0 through GetValueOrDefault.
                    plannedJob.StateOperationInfo =
                        _jobService.GetStateOperationInfo(plannedJob.OperationID.GetValueOrDefault(),
                            UserRepository.SelectedUser.ID, plannedJob.Id);
                    SetButtonDescription(plannedJob);
                }

                // OrderBy on a bool puts jobs that are not completed (false) before completed ones
                // (true). Because the sort is stable, each group keeps the order returned by the
                // filter.
                Jobs = jobs.OrderBy(c => c.OperationCompleted).ToObservableCollection();
            }
            catch (Exception e)
            {
                // Runs off the UI thread; the dialog service shows the failure on the UI thread.
                _dialogService.ShowMessage(e.Message);
            }
        }

        /// <summary>
        /// Clears the selected user's cached operations, loads the user's jobs and started jobs,
        /// and links each job to the first started job whose PlannedJobID equals its Id, or to null
        /// if there is none. The job service then filters the set.
        /// </summary>
        private ICollection<PlannedJob> GetOperationsFromDb()
        {
            UserRepository.SelectedUser.UserOperations.Clear();
            ObservableCollection<PlannedJob> userOperations =
                _jobService.GetUserOperations(UserRepository.SelectedUser.ID);
            IEnumerable<StartedJob> startedJobWithWithFinshedJobAndPlanedJobByUser =
                _jobService.GetStartedJobWithWithFinshedJobAndPlanedJobByUser(UserRepository.SelectedUser.ID);
            foreach (PlannedJob item in userOperations)
                item.StartedJob =
                    startedJobWithWithFinshedJobAndPlanedJobByUser.FirstOrDefault(x => x.PlannedJobID == item.Id);
            return _jobService.FiltrOperations(userOperations);
        }

        /// <summary>
        /// Builds a new button on every call and replaces the old one, with the job itself as the
        /// command parameter. A null job is ignored.
        /// </summary>
        private void SetButtonDescription(PlannedJob plannedJob)
        {
            if (plannedJob is null) return;
            var description = new CardViewButtonDescription
            {
                CommandParameter = plannedJob
            };
            switch (plannedJob.JobStatus)
            {
                case JobStatus.Planned:
                    description.Command = GoToOperationCommand;
                    description.Caption = LanguageManager.CommonManager.Start;
                    break;
                case JobStatus.Started:
                    description.Command = GoToOperationCommand;
                    description.Caption = LanguageManager.CommonManager.Continue;
                    break;
                case JobStatus.Stopped:
                    description.Command = FinishCommand;
                    description.Caption = LanguageManager.CommonManager.Finish;
                    break;
                // Completed jobs get no command and a collapsed button. A status not listed here
                // keeps a button with only its parameter set.
                case JobStatus.Completed:
                    description.Visibility = Visibility.Collapsed;
                    break;
            }

            plannedJob.ButtonDescription = description;
        }
    }
}
