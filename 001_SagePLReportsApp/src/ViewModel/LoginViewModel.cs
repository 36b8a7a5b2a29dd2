/*
 * Drives the login screen: choosing a database and user, typing a password, and moving to the main
 * view. Login checks, in order, the database, the user, the password and the user's panel access.
 * It then updates the system user lock, switches to the main view, clears state, loads worker
 * permissions, and validates the session lock before starting a ping timer. While the OLE
 * automation integration setting is on, that timer checks the user lock every 20 seconds and
 * recolours the shell's integration icon. DatabaseChanged stops and deinitializes the integration
 * process for the old database, and may open it again for the new one. Loaded stops the timer, and
 * Unloaded refreshes the lock.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using Sage.PL.Manufacturing.Common.GlobalIntegration;
using Sage.PL.Manufacturing.Core;
using Sage.PL.Manufacturing.Integration.Utils.Result;
using Sage.PL.Reports.Common;
using Sage.PL.Reports.Common.AsyncCommand;
using Sage.PL.Reports.Common.Language.MainManager;
using Sage.PL.Reports.DialogBox.Interface;
using Sage.PL.Reports.Model.Messages;
using Sage.PL.Manufacturing.Module;
using Sage.PL.Reports.App.Utils.Licence;
using Sage.PL.Reports.Services.Interfaces;
using Sage.PL.Reports.Services.Interfaces.Commands;
using Sage.PL.Reports.Services.Interfaces.Database;
using Sage.PL.Reports.Services.Interfaces.Keyboards;
using Sage.PL.Reports.Services.Interfaces.Navigation;
using Sage.PL.Reports.Services.Interfaces.Settings;
using Sage.PL.Reports.Services.Interfaces.User;
using Sage.PL.Reports.Services.Interfaces.ViewModels;
using System;
using System.Configuration;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using CommonServiceLocator;

namespace Sage.PL.Reports.App.ViewModel
{
    public class LoginViewModel : NotifyPropertyChanged, IViewModel
    {
        public ICommand LoadedCommand { get; set; }
        public ICommand UnloadedCommand { get; set; }
        public ICommand EnterDownCommand { get; set; }
        public ICommand OpenKeyboardCommand { get; set; }
        public ICommand UserSelectionChangedCommand { get; set; }
        public ICommand LoginButtonCommand { get; set; }
        public ICommand DatabaseChangedCommand { get; set; }

        private readonly ICleanerService _cleanerService;
        private readonly INavigationService _navigationService;
        private readonly IDialogService _dialogService;
        private readonly IViews _views;
        private readonly ISettingsService _settingsService;
        private readonly IShellViewModel _shellViewModel;
        private readonly IUserPermissionService _permissionService;
        private readonly IMessenger _messenger;

        public IKeyboardServices KeyboardServices { get; }
        public ILoginService LoginService { get; }
        public IDatabaseRepository DatabaseRepository { get; }
        public IUserRepository UserRepository { get; }
        public ILanguageManager LanguageManager { get; }

        /// <summary>
        /// Created on the first login that reaches SetPingTimer with the integration setting on,
        /// then reused for later logins.
        /// </summary>
        private DispatcherTimer _pingHMF;

        public LoginViewModel(ICleanerService cleanerService, INavigationService navigationService, IDialogService dialogService,
            IViews views, ISettingsService settingsService, IShellViewModel shellViewModel, IUserPermissionService permissionService,
            IMessenger messenger, IKeyboardServices keyboardServices, ILoginService loginService,
            IDatabaseRepository databaseRepository, IUserRepository userRepository, ILanguageManager languageManager)
        {
            _cleanerService = cleanerService;
            _navigationService = navigationService;
            _dialogService = dialogService;
            _views = views;
            _settingsService = settingsService;
            _shellViewModel = shellViewModel;
            _permissionService = permissionService;
            _messenger = messenger;
            KeyboardServices = keyboardServices;
            LoginService = loginService;
            DatabaseRepository = databaseRepository;
            UserRepository = userRepository;
            LanguageManager = languageManager;

            LoadedCommand = new AwaitableCommand(Loaded, false);
            UnloadedCommand = new AwaitableCommand(Unloaded, false);
            EnterDownCommand = new AwaitableCommand(EnterDown, false);
            // Opens the on-screen keyboard directly. It is not routed through an async handler.
            OpenKeyboardCommand = new MyRelayCommand(x => KeyboardServices.ShowKeyboard());
            UserSelectionChangedCommand = new AwaitableCommand(UserSelectionChanged, false);
            LoginButtonCommand = new AwaitableCommand(Login);
            DatabaseChangedCommand = new AwaitableCommand(DatabaseChanged);
        }

        public Task Loaded(object arg)
        {
            // Runs each time the login view loads. It clears the wrong-password flag and the
            // password, and pauses lock pings while no session is active.
            InCorrectionPassword = false;
            HoldPingTimer();
            Password = string.Empty;
            return Task.CompletedTask;
        }

        private Task Unloaded(object arg)
        {
            // With no database or user selected, this passes a null connection, an ERP user id of
            // 0 and a null user id.
            Globals.SysUserLockUpdate(DatabaseRepository.SelectedDatabase?.DbConnection,
                UserRepository.SelectedUser?.ERPUserID ?? 0, IntegrationService.AppSysLockId,
                UserRepository.SelectedUser?.ID, IntegrationService.HMIProcessId);

            return Task.CompletedTask;
        }

        private Task EnterDown(object x)
        {
            // Only a KeyEventArgs for Return with a user selected starts a login. Other keys and
            // other argument types are ignored.
            if (x != null)
            {
                var keyArgs = x as KeyEventArgs;
                if (keyArgs != null)
                {
                    if (keyArgs.Key == Key.Return && UserRepository.SelectedUser != null)
                    {
                        // The returned task is not awaited. Login does all its work synchronously
                        // and returns completed tasks.
                        Login();
                    }
                }
            }

            return Task.CompletedTask;
        }

        private Task UserSelectionChanged()
        {
            // Clearing the password on each user change keeps a password typed for one user from
            // being submitted for another.
            Password = string.Empty;

            if (KeyboardServices.IsKeyboardOpen)
            {
                KeyboardServices.CloseKeyboard();
            }

            return Task.CompletedTask;
        }

        private Task Login()
        {
            // No database shows a message. No user returns silently, because the selection itself
            // is missing.
            if (DatabaseRepository.SelectedDatabase == null)
            {
                _dialogService.ShowMessage(LanguageManager.CommonManager.DatabaseNotSelected ?? string.Empty);
                return Task.CompletedTask;
            }

            if (UserRepository.SelectedUser == null)
            {
                return Task.CompletedTask;
            }

            if (!LoginService.Login(UserRepository.SelectedUser, Password))
            {
                // A failed credential check only raises this flag, and the user stays on the login
                // view.
                InCorrectionPassword = true;
                return Task.CompletedTask;
            }

            InCorrectionPassword = false;

            // Correct credentials are still refused when the database is not initialized or the
            // user's ReportActive is false. A null user also counts as not active.
            if (!(DatabaseRepository.SelectedDatabase.Initialized && (UserRepository.SelectedUser?.ReportActive ?? false)))
            {
                _dialogService.ShowMessage(LanguageManager.CommonManager.UserIsNotAuthorizedToThePanel + ": " +
                                           UserRepository.SelectedUser.Code);
                return Task.CompletedTask;
            }

            // The lock is updated before the view switches to Main.
            Globals.SysUserLockUpdate(DatabaseRepository.SelectedDatabase?.DbConnection,
                UserRepository.SelectedUser?.ERPUserID ?? 0, IntegrationService.AppSysLockId, UserRepository.SelectedUser?.ID, IntegrationService.HMIProcessId);
            _navigationService.SelectedView = _views.Main;
            _messenger.Send<SetFocusMessage>(new SetFocusMessage());

            // Shared state is cleared only after the view has switched to Main.
            _cleanerService.CleanAll();

            try
            {
                // If loading permissions or validating the lock throws, the catch block shows the
                // error and gives the user an empty WorkerPermissions. The ping timer is not
                // started, although Main is already the selected view.
                UserRepository.SelectedUser.WorkerPermissions = UserRepository.GetWorkerPermissions(UserRepository.SelectedUser.ID);
                var sessionValidate = Globals.SysUserLockValidate(DatabaseRepository.SelectedDatabase?.DbConnection, IntegrationService.AppSysLockId,
                    Defs.ModuleCode, UserRepository.SelectedUser?.ERPUserID ?? 0, UserRepository.SelectedUser?.ID);
                // A non-empty result means the lock is held by another session. That blocks login
                // only when the multi-session setting is off, and then the user is logged out.
                if (!string.IsNullOrEmpty(sessionValidate) && !_settingsService.GetSettingAllowMultiSession())
                {
                    // This text is fixed here rather than taken from LanguageManager.
                    _dialogService.ShowMessage("Dane zablokowane przez użytkownika na innej sesji.\n" + sessionValidate);
                    LoginService.Logout();
                    return Task.CompletedTask;
                }
                // Pinging starts only after the session lock has passed validation.
                SetPingTimer();
            }
            catch(Exception e)
            {
                _dialogService.ShowMessage(e.Message);
                UserRepository.SelectedUser.WorkerPermissions = new Reports.Model.WorkerPermissions.WorkerPermissions();
                return Task.CompletedTask;
            }
            return Task.CompletedTask;
        }

        private async Task DatabaseChanged(object o)
        {
            // The shell is resolved through the service locator here, while the timer code uses
            // the injected _shellViewModel.
            var shellViewModel = ServiceLocator.Current.GetInstance<IShellViewModel>();
            // Across this file, #FF1E00 marks integration down, #669900 marks work in progress and
            // #FF00EF00 marks integration up.
            shellViewModel.IntegrationIconBackground = "#FF1E00";
            // Killing the process and deinitializing run on the thread pool, one after the other.
            // Deinitialization starts only once the kill has finished.
            await Task.Run(() => IntegrationService.KillHMF(IntegrationService.HMIProcessId));
            await Task.Run(() => 
                RegistrationDatabase.Deinitialize(_settingsService.GetSettingUseOleAutomationIntegration(), DatabaseRepository));

            RegistrationDatabase.NewSessionPMF();

            // Integration is reopened only when the licence check for the new database passes and
            // OLE automation is enabled. Otherwise the icon keeps the down colour set above.
            if(shellViewModel.CheckLicenceForChanngedDatabase() && _settingsService.GetSettingUseOleAutomationIntegration())
            {
                await Task.Run(() =>
                {
                    // PMF permissions are applied only when a PMF user id is found.
                    var pmfUserId = _permissionService.GetPmfUserId();
                    if (pmfUserId.HasValue)
                    {
                        _permissionService.SetUserPermissions(pmfUserId);
                    }
                });
                shellViewModel.LoadingLabel = LanguageManager.CommonManager.IntegrationInitialization;
                shellViewModel.IntegrationIconBackground = "#669900";
                // Only an Error result counts as failure. Any other result sets the icon to the up
                // colour.
                if (await Task.Run(() => RegistrationDatabase.OpenHMF(DatabaseRepository,
                    UserRepository.SelectedUser?.ERPUserID ?? 0)) is Sage.PL.Manufacturing.Integration.Utils.Result.Error)
                {
                    shellViewModel.IntegrationIconBackground = "#FF1E00";
                }
                else
                {
                    shellViewModel.IntegrationIconBackground = "#FF00EF00";
                }
                shellViewModel.LoadingLabel = "";
            }
        }

        private bool _inCorrectionPassword;

        public bool InCorrectionPassword
        {
            get => _inCorrectionPassword;
            set
            {
                _inCorrectionPassword = value;
                OnPropertyChanged();
            }
        }

        private string _password;

        public string Password
        {
            get => _password;
            set
            {
                _password = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The setting is read twice, so with OLE automation off nothing is created or started. The
        /// timer runs at SystemIdle priority, so its ticks run only when the dispatcher has no
        /// higher-priority work.
        /// </summary>
        private void SetPingTimer()
        {
            if (_settingsService.GetSettingUseOleAutomationIntegration())
            {
                if (_pingHMF == null)
                {
                    _pingHMF = new DispatcherTimer(DispatcherPriority.SystemIdle)
                    {
                        Interval = TimeSpan.FromSeconds(20)
                    };
                    _pingHMF.Tick += PingHMF_TickAsync;
                }
            }
            
            if (_settingsService.GetSettingUseOleAutomationIntegration() && _pingHMF != null)
            {
                _pingHMF.Start();
            }
        }
        /// <summary>
        /// Does nothing before the timer has been created or while it is already stopped.
        /// </summary>
        private void HoldPingTimer()
        {
            if (_pingHMF != null)
            {
                if (_pingHMF.IsEnabled)
                {
                    _pingHMF.Stop();
                }
            }
        }

        /// <summary>
        /// The timer is stopped while the check runs, so a slow lock check cannot overlap the next
        /// tick, and it restarts afterwards. The check is skipped until the first integration
        /// initialization has finished. User ids are sent only while a view other than login is
        /// shown; otherwise 0 and null are sent. An HMFVisibility app setting that is missing or
        /// not a bool counts as false.
        /// </summary>
        private async void PingHMF_TickAsync(object sender, EventArgs e)
        {
            // The icon shows the in-progress colour from the start of each tick until the lock
            // check result arrives.
            _shellViewModel.IntegrationIconBackground = "#669900";
            _pingHMF.Stop();
            if (IntegrationService.IsFirstInitilizeFinished)
            {
                SetStatusIntegrations(
                    await Task.Run(async() => Globals.SysUserLockCheck(DatabaseRepository.SelectedDatabase?.DbConnection,
                        Defs.ModuleCode,
                        _navigationService.SelectedView != _views.Login ? UserRepository.SelectedUser?.ERPUserID ?? 0 : 0,
                        _navigationService.SelectedView != _views.Login ? UserRepository.SelectedUser?.ID : null,
                        bool.TryParse(ConfigurationManager.AppSettings["HMFVisibility"], out var hmfVisibility) && hmfVisibility)));
            }
            _pingHMF.Start();
        }

        /// <summary>
        /// Maps the lock check result onto the icon colour: true gives the up colour and false the
        /// down colour. With no shell view model, nothing is set.
        /// </summary>
        private void SetStatusIntegrations(bool status)
        {
            if (_shellViewModel == null)
            {
                return;
            }

            if (status)
            {
                _shellViewModel.IntegrationIconBackground = "#FF00EF00";
            }
            else
            {
                _shellViewModel.IntegrationIconBackground = "#FF1E00";
            }
        }
    }
}
