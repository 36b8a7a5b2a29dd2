/*
 * Drives the main window. It starts on the login view, loads the database list and checks the
 * licence of the remembered database. It can also load external modules and open the OLE
 * integration, then unlocks the interface. Loading runs in two background phases, separated by a
 * call that ends unused processes. The _licenced flag set by CheckLicence decides the second
 * phase, whether views other than login are allowed, and what CheckLicenceForChanngedDatabase
 * returns. Status text, icon colours and enabled flags are notifying properties for binding. Other
 * commands handle scan-field focus, the order info dialog, language switching and teardown, and
 * messenger handlers add module buttons and react to view changes.
 */
namespace Sage.PL.Reports.App.ViewModel
{
    using Common;
    using Common.AsyncCommand;
    using Common.Language.MainManager;
    using Common.Messages;
    using DialogBox.Interface;
    using GalaSoft.MvvmLight.Ioc;
    using GalaSoft.MvvmLight.Messaging;
    using Manufacturing.Core;
    using Manufacturing.Integration;
    using Model.Messages;
    using Reports.Core;
    using Reports.Core.Drivers.Barcodes;
    using Services.Interfaces.Api.ModuleLoaders;
    using Services.Services.Navigation;
    using Services.Interfaces;
    using Services.Interfaces.Api.Navigator;
    using Services.Interfaces.Database;
    using Services.Interfaces.Machines;
    using Services.Interfaces.Navigation;
    using Services.Interfaces.Orders;
    using Services.Interfaces.ViewModels;
    using Services.Interfaces.Messages;
    using Services.Interfaces.Printing;
    using Services.Interfaces.Settings;
    using Services.Interfaces.User;
    using Services.Interfaces.Keyboards;
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Threading;
    using Common.Barcodes;
    using Model.Messages.Interfaces;
    using Reports.Common.Language;
    using Reports.Core.Drivers.Scaners;
    using Manufacturing.Common.GlobalIntegration;
    using Utils.Licence;

    /// <summary>
    /// ShellViewModel
    /// </summary>
    public class ShellViewModel : NotifyPropertyChanged, IViewModel, IShellViewModel
    {
        /// <summary>
        /// The language manager
        /// </summary>
        private readonly ILanguageManager _languageManager;

        /// <summary>
        /// The settings service
        /// </summary>
        private readonly ISettingsService _settingsService;

        /// <summary>
        /// KeyboardServices
        /// </summary>
        public IKeyboardServices KeyboardServices { get; }

       /// <summary>
       /// NumericKeyboardServices
       /// </summary>
        public INumericKeyboardServices NumericKeyboardServices { get; }

        /// <summary>
        /// The printing service
        /// </summary>
        private readonly IProductLabelPrintingService _productLabelPringingService;

        /// <summary>
        /// The machine center repository
        /// </summary>
        private readonly IMachineCenterRepository _machineCenterRepository;

        /// <summary>
        /// Used only in the constructor to subscribe this instance to module-button and
        /// view-changed messages.
        /// </summary>
        private readonly IMessenger _messenger;

        /// <summary>
        /// The order repository
        /// </summary>
        private readonly IOrderRepository _orderRepository;

        /// <summary>
        /// Holds the database list and the selected database; both loading phases, the licence
        /// check, Unloaded and CheckLicenceForChanngedDatabase read SelectedDatabase from it.
        /// </summary>
        private readonly IDatabaseRepository _databaseRepository;

        /// <summary>
        /// Supplies the view objects that are compared by reference with
        /// NavigationService.SelectedView, plus the keyboard templates taken during loading.
        /// </summary>
        private readonly IViews _views;

        /// <summary>
        /// Receives the PMF user id in the second loading phase, and only when OLE integration is
        /// on.
        /// </summary>
        private readonly IUserPermissionService _permissionService;

        /// <summary>
        /// Finds the external module types in LoadExternalModules.
        /// </summary>
        private readonly IModuleLoader _moduleLoader;

        /// <summary>
        /// Used only by LogoutCommand.
        /// </summary>
        private readonly ILoginService _loginService;

       
        /// <summary>
        /// NavigationService
        /// </summary>
        public INavigationService NavigationService { get; }

        /// <summary>
        /// BarCodesService
        /// </summary>
        public IBarCodesService BarCodesService { get; }

        /// <summary>
        /// PmfViewRegistry
        /// </summary>
        public IPmfViewRegistry PmfViewRegistry { get; }

        /// <summary>
        /// UserRepository
        /// </summary>
        public IUserRepository UserRepository { get; }

        /// <summary>
        /// DialogService
        /// </summary>
        public IDialogService DialogService { get; }

        /// <summary>
        /// _licenced field;
        /// </summary>
        private bool _licenced = false;

        /// <summary>
        /// Takes the registered services, joins each command to its method and listens for the
        /// main-menu buttons of external modules and for view changes.
        /// </summary>
        public ShellViewModel(ILanguageManager languageManager, ISettingsService settingsService, IKeyboardServices keyboardServices,
            INumericKeyboardServices numericKeyboardServices, IProductLabelPrintingService productLabelPrintingService,
            IMachineCenterRepository machineCenterRepository, IMessenger messenger, IOrderRepository orderRepository,
            IDatabaseRepository databaseRepository, IViews views, IUserPermissionService permissionService, IModuleLoader moduleLoader,
            ILoginService loginService, INavigationService navigationService, IBarCodesService barCodesService,
            IPmfViewRegistry pmfViewRegistry, IUserRepository userRepository, IDialogService dialogService)
        {
            _languageManager = languageManager;
            _settingsService = settingsService;
            KeyboardServices = keyboardServices;
            NumericKeyboardServices = numericKeyboardServices;
            _productLabelPringingService = productLabelPrintingService;
            _machineCenterRepository = machineCenterRepository;
            _messenger = messenger;
            _orderRepository = orderRepository;
            _databaseRepository = databaseRepository;
            _views = views;
            _permissionService = permissionService;
            _moduleLoader = moduleLoader;
            _loginService = loginService;
            NavigationService = navigationService;
            BarCodesService = barCodesService;
            PmfViewRegistry = pmfViewRegistry;
            UserRepository = userRepository;
            DialogService = dialogService;

            // Log-out is refused only while a document is being created.
            IsLogoutEnabled = true;

            LoadedCommand = new AwaitableCommand(Loaded);
            UnloadedCommand = new AwaitableCommand(Unloaded);
            ShowInfoCommand = new AwaitableCommand(ShowInfo);
            // Log-out is handed entirely to the login service.
            LogoutCommand = new MyRelayCommand(x => _loginService.Logout());
            CodeScannedCommand = new AwaitableCommand(CodeScanned);
            // SimpleCommand does nothing when run.
            SimpleCommand = new MyRelayCommand(x => { });
            ChangeLanguageCommand = new AwaitableCommand(ChangeLanguage);
            SetFocusCommand = new AwaitableCommand(SetFocus, false);
            FocusedOffCommand = new AwaitableCommand(SetBarIconToRed, false);
            FocusedOnCommand = new AwaitableCommand(SetBarCodeIconToGreen, false);
            MainTextBoxLoadedCommand = new AwaitableCommand(MainTextBoxLoaded, false);

            // Handlers run whenever any sender publishes these message types through the same
            // messenger instance.
            _messenger.Register<AddMainButtonDescriptionMessage>(this, AddButtonMessageReceived);
            _messenger.Register<ViewChangedMessage>(this, ViewChangedMessageReceived);

            // The panel starts on the login screen.
            NavigationService.SelectedView = _views.Login;
        }

        /// <summary>
        /// LoadedCommand
        /// </summary>
        public ICommand LoadedCommand { get; set; }

        /// <summary>
        /// UnloadedCommand
        /// </summary>
        public ICommand UnloadedCommand { get; set; }

        /// <summary>
        /// ShowInfoCommand
        /// </summary>
        public ICommand ShowInfoCommand { get; set; }

        /// <summary>
        /// LogoutCommand
        /// </summary>
        public ICommand LogoutCommand { get; set; }

        private ICommand _codeScannedCommand;

        /// <summary>
        /// CodeScannedCommand; the scan field follows its replacement (SelectionViewModel blocks
        /// scanning while a note is required).
        /// </summary>
        public ICommand CodeScannedCommand
        {
            get => _codeScannedCommand;
            set
            {
                _codeScannedCommand = value;
                OnPropertyChanged(nameof(CodeScannedCommand));
            }
        }

        /// <summary>
        /// SimpleCommand
        /// </summary>
        public ICommand SimpleCommand { get; set; }

        /// <summary>
        /// ChangeLanguageCommand
        /// </summary>
        public ICommand ChangeLanguageCommand { get; set; }

        /// <summary>
        /// SetFocusCommand
        /// </summary>
        public ICommand SetFocusCommand { get; set; }

        /// <summary>
        /// FocusedOffCommand
        /// </summary>
        public ICommand FocusedOffCommand { get; set; }

        /// <summary>
        /// FocusedOnCommand
        /// </summary>
        public ICommand FocusedOnCommand { get; set; }

        /// <summary>
        /// MainTextBoxLoadedCommand
        /// </summary>
        public ICommand MainTextBoxLoadedCommand { get; set; }

        /// <summary>
        /// IgnoreTaskBarOnMaximize field
        /// </summary>
        private bool _ignoreTaskBarOnMaximize;

        /// <summary>
        /// IgnoreTaskBarOnMaximize
        /// </summary>
        public bool IgnoreTaskBarOnMaximize
        {
            get => _ignoreTaskBarOnMaximize;
            set
            {
                _ignoreTaskBarOnMaximize = value;
                OnPropertyChanged(nameof(IgnoreTaskBarOnMaximize));
            }
        }

        /// <summary>
        /// LoadingLabel field
        /// </summary>
        private string _loadingLabel;

        /// <summary>
        /// LoadingLabel
        /// </summary>
        public string LoadingLabel
        {
            get => _loadingLabel;
            set
            {
                _loadingLabel = value;
                OnPropertyChanged(nameof(LoadingLabel));
            }
        }
        /// <summary>
        /// Changed by SetBarIconToRed and SetBarCodeIconToGreen as the scan field loses or gains
        /// focus.
        /// </summary>
        private string _barCodeIconColour;

        /// <summary>
        /// BarCodeIconColour
        /// </summary>
        public string BarCodeIconColour
        {
            get => _barCodeIconColour;
            set
            {
                _barCodeIconColour = value;
                OnPropertyChanged(nameof(BarCodeIconColour));
            }
        }

        /// <summary>
        /// _interfacesEnabled field
        /// </summary>
        private bool _interfacesEnabled;

        /// <summary>
        /// InterfaceEnabled
        /// </summary>
        public bool InterfaceEnabled
        {
            // False while data loads or while a changed database's licence is checked; the second
            // loading phase sets it back to true whatever the licence result.
            get => _interfacesEnabled;
            set
            {
                _interfacesEnabled = value;
                OnPropertyChanged(nameof(InterfaceEnabled));
            }
        }

        /// <summary>
        /// IsTabletMode field
        /// </summary>
        private bool _isTabletMode;

        /// <summary>
        /// IsTabletMode
        /// </summary>
        public bool IsTabletMode
        {
            get => _isTabletMode;
            set
            {
                _isTabletMode = value;
                OnPropertyChanged(nameof(IsTabletMode));
            }
        }

        private bool _isLogoutEnabled;

        /// <summary>
        /// IsLogoutEnabled
        /// </summary>
        public bool IsLogoutEnabled
        {
            get => _isLogoutEnabled;
            set
            {
                _isLogoutEnabled = value;
                OnPropertyChanged(nameof(IsLogoutEnabled));
            }
        }

        /// <summary>
        /// ScaneedText field
        /// </summary>
        private string _scaneedText;

        /// <summary>
        /// ScaneedText
        /// </summary>
        public string ScaneedText
        {
            get => _scaneedText;
            set
            {
                _scaneedText = value;
                OnPropertyChanged(nameof(ScaneedText));
            }
        }

        /// <summary>
        /// _naviagtionButtonsEnabled field
        /// </summary>
        private bool _naviagtionButtonsEnabled;

        /// <summary>
        /// NaviagtionButtonsEnabled
        /// </summary>
        public bool NaviagtionButtonsEnabled
        {
            get => _naviagtionButtonsEnabled;
            set
            {
                _naviagtionButtonsEnabled = value;
                OnPropertyChanged(nameof(NaviagtionButtonsEnabled));
            }
        }

        /// <summary>
        /// Backing fields for the properties below; _timer is created by SetTimer and refreshes
        /// Time and Date.
        /// </summary>
        private string _integrationIconBackground;
        private bool _databaseSelectionEnabled;
        private DataTemplate _keyBoard;
        private DataTemplate _numericKeyboard;
        private DispatcherTimer _timer;
        private string _time;
        private DateTime _date;

        /// <summary>
        /// IntegrationIconBackground
        /// </summary>
        public string IntegrationIconBackground
        {
            get => _integrationIconBackground;
            set
            {
                _integrationIconBackground = value;
                OnPropertyChanged(nameof(IntegrationIconBackground));
            }
        }

        /// <summary>
        /// Stays false until the second loading phase ends, and is cleared again while
        /// CheckLicenceForChanngedDatabase runs a check.
        /// </summary>
        public bool DatabaseSelectionEnabled
        {
            get => _databaseSelectionEnabled;
            set
            {
                _databaseSelectionEnabled = value;
                OnPropertyChanged(nameof(DatabaseSelectionEnabled));
            }
        }
        /// <summary>
        /// Keyboard
        /// </summary>
        public DataTemplate Keyboard
        {
            get => _keyBoard;
            set
            {
                _keyBoard = value;
                OnPropertyChanged(nameof(Keyboard));
            }
        }

        /// <summary>
        /// NumericKeyboard
        /// </summary>
        public DataTemplate NumericKeyboard
        {
            get => _numericKeyboard;
            set
            {
                _numericKeyboard = value;
                OnPropertyChanged(nameof(NumericKeyboard));
            }
        }

        /// <summary>
        /// Version
        /// </summary>
        public string Version
        {
            get
            {
                // Reads the product version from the file metadata of the assembly holding this
                // class, each time the getter runs.
                return FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion;
            }
        }

        /// <summary>
        /// Shell Loaded
        /// </summary>
        /// <param name="x"></param>
        private async Task Loaded(object x)
        {
            #region Sesja

            // Runs on the calling thread before the first await, ahead of the timer and the
            // background loading.
            RegistrationDatabase.NewSessionPMF();

            #endregion

            #region Timer

            // The clock starts before loading, so Time and Date are shown while data loads.
            SetTimer();

            #endregion

            // First phase runs off the UI thread, so the setters below raise change notifications
            // from a worker thread while the interface stays disabled.
            await Task.Run(() =>
            {
                IntegrationIconBackground = "#FF5400";
                LoadingLabel = _languageManager.CommonManager.DataLoading;
                InterfaceEnabled = false;

                Keyboard = _views.KeyBoard;
                NumericKeyboard = _views.NumericKeyBoard;

                // The list is rebuilt from RegistrationDatabase, then GetLastDatabase runs; the
                // null check below reads SelectedDatabase after that call.
                _databaseRepository.Databases = RegistrationDatabase.GetDatabaseList(_databaseRepository).ToObservableCollection();
                _databaseRepository.GetLastDatabase();

                // With no remembered database the loading stops here, but return leaves only this
                // lambda: process cleanup and the second phase still run with _licenced false, and
                // that phase shows this message again in place of its unlicensed one.
                if (_databaseRepository.SelectedDatabase == null)
                {
                    InterfaceEnabled = true;
                    LoadingLabel = _languageManager.CommonManager.ActualDatabaseNotFound;
                    return;
                }

                // Any exception from the licence check lands here and forces the unlicensed path in the
                // second phase.
                try
                {
                    CheckLicence();

                }
                catch (Exception)
                {
                    IntegrationIconBackground = "#FF1E00";
                    LoadingLabel = "";
                    _licenced = false;
                }

                // Module loading depends only on API registration, not on the licence result, so
                // it also runs after a refused or failed licence check.
                if (Reports.Core.Services.Licence.IsAPIRegistered)
                {
                    LoadExternalModules();
                }
            });

            #region Zakończenie procesow PMF

            // Awaited between the phases, so the second phase starts only after process cleanup
            // completes.
            await Globals.KillAllUnUseProcess();
            
            #endregion

            // Second phase; its outcome depends on _licenced as CheckLicence or the catch above
            // left it.
            await Task.Run(() =>
            {
                LoadingLabel = "";

                if (_licenced)
                {

                    // Example: when the show-taskbar setting returns true, IgnoreTaskBarOnMaximize
                    // becomes false.
                    IgnoreTaskBarOnMaximize = !_settingsService.GetSettingShowTaskBar();
                    InterfaceEnabled = true;

                    if (_settingsService.GetSettingUseOleAutomationIntegration())
                    {
                        // Permissions are applied only when a PMF user id is found; a null id
                        // leaves them as they were.
                        var id = _permissionService.GetPmfUserId();
                        if (id != null)
                        {
                            _permissionService.SetUserPermissions(id);
                        }

                        IntegrationIconBackground = "#669900";
                        LoadingLabel = _languageManager.CommonManager.IntegrationInitialization;

                        // Passes the ERP user id of the selected user, or 0 when no user is
                        // selected.
                        var integrationInitialization =
                            RegistrationDatabase.OpenHMF(_databaseRepository, UserRepository.SelectedUser?.ERPUserID ?? 0);

                        // Only a Result.Error outcome gives the failure colour; any other result
                        // counts as success.
                        if (integrationInitialization is Manufacturing.Integration.Utils.Result.Error)
                        {
                            IntegrationIconBackground = "#FF1E00";
                        }
                        else
                        {
                            IntegrationIconBackground = "#FF00EF00";
                        }

                        LoadingLabel = "";
                    }
                    else
                    {
                        // With OLE integration off, the icon gets the same value as a failed
                        // integration.
                        IntegrationIconBackground = "#FF1E00";
                    }

                    LoadingLabel = "";
                }
                else
                {
                    LoadingLabel = _databaseRepository.SelectedDatabase == null ? _languageManager.CommonManager.ActualDatabaseNotFound : "Baza nie ma licencji PMF";
                }

                // Reached in both branches, so the interface and database selection become usable
                // even without a licence.
                InterfaceEnabled = true;
                DatabaseSelectionEnabled = true;
            });

            // Set only after both phases have completed.
            IntegrationService.IsFirstInitilizeFinished = true;
        }

        /// <summary>
        /// Shell Unloaded
        /// </summary>
        private Task Unloaded()
        {
            // Teardown is best effort: each step has its own catch and the outer catch swallows
            // the rest, so a failure in one step does not surface from unloading.
            try
            {
                try
                {
                    AppGlobals.ApplicationSession.Deinitialize(AppGlobals.SessionId, AppGlobals.OwnerTag);
                }
                catch
                {
                    // ignored
                }

                if (_settingsService.GetSettingUseOleAutomationIntegration())
                {
                    try
                    {
                        // If closing the integration throws, the process is killed instead.
                        IntegrationService.CloseHmf();
                    }
                    catch
                    {
                        IntegrationService.KillHMF();
                    }
                }

                // With no selected database there is nothing to unlock, and teardown ends here.
                if (_databaseRepository == null || _databaseRepository.SelectedDatabase == null) 
                    return Task.CompletedTask;
                
                Globals.SysUserUnLock(_databaseRepository.SelectedDatabase.DbConnection, IntegrationService.AppSysLockId);
            }
            catch { }

            return Task.CompletedTask;
        }

        /// <summary>
        /// ShowInfoCommand
        /// </summary>
        private Task ShowInfo()
        {
            // No info dialog is shown on the login view or over another open dialog.
            if (NavigationService.SelectedView == _views.Login || DialogService.IsDialogOpen)
            {
                return Task.CompletedTask;
            }

            TextAlignment textAlignment = TextAlignment.Justify;
            // The null-conditional reads leave each value null when the order, operation, machine
            // or label is missing.
            string docNumber = _orderRepository?.SelectedOrder?.DocNumber;
            string productName = _orderRepository?.SelectedOrder?.ProductView?.ItemName;
            string qtyOrdered = _orderRepository?.SelectedOrder?.QTYPlanned?.ToString();
            string qtyProduced = _orderRepository?.SelectedOrder?.QtyProduced?.ToString();
            string operationName = _orderRepository?.SelectedOperation?.Operation?.OperationName;
            string machineName = _machineCenterRepository?.SelectedMergedMachines?.Machine?.Name;
            string machineCenterName = _machineCenterRepository?.SelectedMergedMachines?.MachineCenter?.Name;
            string labelName = _productLabelPringingService?.GetDefaultProductLabel()?.Name;
                   
            // Numer zlecenia
            string message = GlobalFunctions.ContactString(string.Empty, $"{_languageManager.CommonManager.Order}: ", docNumber);

            // Nazwa produktu
            message = GlobalFunctions.ContactString(message, $"{_languageManager.CommonManager.Product}: ", productName);

            // RE / Zaplanowano
            if (qtyOrdered != null)
            {
                // Quantities round-trip through ToString and double.Parse in the current culture.
                // Example: planned 10 and produced 4 give "4 / 10", and planned 10 with no
                // produced value gives "0/10". With no planned value the line is left out.
                if (qtyProduced != null)
                {
                    message = GlobalFunctions.ContactString(message, $"{_languageManager.CommonManager.Produced}: ",
                        $"{double.Parse(qtyProduced)} / {double.Parse(qtyOrdered)}");
                }
                else
                {
                    message = GlobalFunctions.ContactString(message, $"{_languageManager.CommonManager.Produced}: ",
                        $"0/{double.Parse(qtyOrdered)}");
                }
            }

            // Nazwa operacji
            message = GlobalFunctions.ContactString(message, $"{_languageManager.CommonManager.Operation}: ", operationName);

            // Nazwa maszyny
            message = GlobalFunctions.ContactString(message, $"{_languageManager.CommonManager.Machine}: ", machineName);

            // Nazwa gniazda
            message = GlobalFunctions.ContactString(message, $"{_languageManager.CommonManager.MachineCenter}: ", machineCenterName);

            // nazwa etykiety
            message = GlobalFunctions.ContactString(message, $"{_languageManager.CommonManager.Label}: ", labelName);

            // When the assembled text is blank, the not-found text is shown centred in its place.
            if (string.IsNullOrWhiteSpace(message))
            {
                message = _languageManager.CommonManager.OrderIsNotFound;
                textAlignment = TextAlignment.Center;
            }

            DialogService.ShowMessage(new DialogBox.DialogParams
            {
                DialogButtons = DialogBox.Enum.DialogButtons.OK,
                Text = message,
                TextAlignment = textAlignment,
                YesButtonText = "Ok"
            });

            return Task.CompletedTask;
        }

        /// <summary>
        /// Change language
        /// </summary>
        /// <param name="arg"></param>
        private Task ChangeLanguage(object arg)
        {
            // Toggles the language: Polish becomes English, and any other language becomes Polish.
            _languageManager.SetLanguageCommand.Execute(_languageManager.Language == Language.Polish ? Language.English:Language.Polish);
            return Task.CompletedTask;
        }

        /// <summary>
        /// SetBarIconToRed
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        private Task SetBarIconToRed(object x)
        {
            BarCodeIconColour = "#FF1E00";
            return Task.CompletedTask;
        }

        /// <summary>
        /// SetFocus
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        private Task SetFocus(object x)
        {
            // Focus is not moved to the scan field while a dialog or the numeric keyboard is open,
            // or when the parameter is a keyboard service whose keyboard is open.
            if (DialogService.IsDialogOpen || NumericKeyboardServices.IsNumericKeyboardOpen)
            {
                return Task.CompletedTask;
            }

            if (x is IKeyboardServices keyboard)
            {
                if (keyboard.IsKeyboardOpen)
                {
                    return Task.CompletedTask;
                }
            }

            // Otherwise the barcode service moves focus back to its registered element.
            BarCodesService.SetFocus();
            return Task.CompletedTask;
        }

        /// <summary>
        /// SetBarCodeIconToGreen
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        private Task SetBarCodeIconToGreen(object x)
        {
            // With no dialog open the icon shows focus. With a dialog open, the focus change is
            // marked handled and focus goes back to the element that had it.
            if (!DialogService.IsDialogOpen)
            {
                BarCodeIconColour = "#38C72A";
            }
            else
            {
                if (x is KeyboardFocusChangedEventArgs _e)
                {
                    _e.Handled = true;
                    _e?.OldFocus?.Focus();
                }
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// MainTextBoxLoaded
        /// </summary>
        /// <param name="x"></param>
        private Task MainTextBoxLoaded(object x)
        {
            // The loaded text box becomes the element the barcode service focuses, and it gets
            // focus at once; any other parameter type is ignored.
            if (x is TextBox textBox)
            {
                // ustawiamy miejsce gdzie pracownik będzie skanował
                BarCodesService.FocusableElement = textBox;
                BarCodesService.SetFocus();
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// AddButtonMessageReceived
        /// </summary>
        /// <param name="obj"></param>
        private void AddButtonMessageReceived(AddMainButtonDescriptionMessage obj)
        {
            // Buttons go to the Main view model of the locator stored under the "Locator"
            // application resource.
            var vml = (ViewModelLocator)Application.Current.Resources["Locator"];
            vml.Main.Buttons.Add(obj.ButtonDescription);
        }

        /// <summary>
        /// ViewChangedMessageReceived
        /// </summary>
        /// <param name="message"></param>
        private void ViewChangedMessageReceived(ViewChangedMessage message)
        {
            // While unlicensed, any view other than login sends the user back to login with a
            // prompt; an empty string is shown if the prompt text is null.
            if (_licenced == false && NavigationService.SelectedView != _views.Login)
            {
                NavigationService.SetViewCommand.Execute(_views.Login);
                DialogService.ShowMessage(_languageManager.CommonManager.PLeaseLogIn ?? "");
            }

            // Navigation buttons follow the message's IsLogin flag, not the view selected above.
            if (message.IsLogin)
            {
                NaviagtionButtonsEnabled = false;
            }
            else
            {
                NaviagtionButtonsEnabled = true;
            }
        }

        /// <summary>
        /// Load external modules
        /// </summary>
        private void LoadExternalModules()
        {
            try
            {
                // A missing ApiPath setting becomes empty, which selects the Modules\PMF folder
                // under the executable's directory.
                string path = ConfigurationManager.AppSettings["ApiPath"] ?? string.Empty;
                
                List<Type> types;

                try
                {
                    if (path != string.Empty)
                    {
                        types = _moduleLoader.GetExternalModulesType(path).ToList();
                    }
                    else
                    {
                        var par = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Modules\\PMF\\";
                        if (Directory.Exists(par))
                        {
                            types = _moduleLoader.GetExternalModulesType(par).ToList();
                        }
                        else
                        {
                            // With no module folder, no modules are loaded and no message is
                            // shown.
                            return;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // If the module types cannot be enumerated, the exception text is shown and
                    // nothing is loaded.
                    MessageBox.Show($"{ex}");
                    return;
                }

                ViewModelLocator locator = Application.Current.Resources["Locator"] as ViewModelLocator;

                // Two passes: every type is registered first, then only the types that registered
                // are resolved, keyed by their short type name. Each failure is reported and the
                // remaining types continue.
                List<Type> registered = new List<Type>();
                foreach (Type type in types)
                {
                    try
                    {
                        locator.Register(type);
                        registered.Add(type);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Moduł: " + type.FullName + " zgłosił wyjątek: " + ex.Message + ".\nRejestrowanie modułu nie powiodło się.");
                    }
                }

                foreach (Type type in registered)
                {
                    try
                    {
                        // The instance is requested only so that it gets created; the returned
                        // object is not kept.
                        SimpleIoc.Default.GetInstance(type, type.Name);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Moduł: " + type.FullName + " zgłosił wyjątek: " + ex.Message + ".\nTworzenie instancji modułu nie powiodło się.");
                    }
                }
            }
            catch(Exception e)
            {
                MessageBox.Show(e.Message ?? "");
            }
        }

        public void SetTimer()
        {
            // Ticks at SystemIdle priority every 31 seconds, so the HH:mm text can trail a minute
            // change by up to 31 seconds. Example: started at 10:00:45, updates come at 10:01:16
            // and 10:01:47.
            _timer = new DispatcherTimer(DispatcherPriority.SystemIdle)
            {
                Interval = TimeSpan.FromSeconds(31)
            };
            _timer.Tick += Timer_Tick;

            Time = System.DateTime.Now.ToString("HH:mm");
            Date = System.DateTime.Now;

            _timer.Start();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // Errors while updating the clock are swallowed so they do not escape into the
            // dispatcher.
            try
            {
                Time = System.DateTime.Now.ToString("HH:mm");
                Date = System.DateTime.Now;
            }
            catch { }
        }

        /// <summary>
        /// HH:mm text set by SetTimer and each tick; Date holds the full timestamp read at the same
        /// point.
        /// </summary>
        public string Time
        {
            get => _time;
            set
            {
                _time = value; OnPropertyChanged(nameof(Time));
            }
        }

        public DateTime Date
        {
            get => _date;
            set
            {
                _date = value; OnPropertyChanged(nameof(Date));
            }
        }

        private void CheckLicence()
        {
            LoadingLabel = _languageManager.CommonManager.LicenceChecking;

            // The check runs on the calling thread, so .Result does not wait on the UI thread, and
            // a failure reaches the caller as thrown.
            _licenced = AppGlobals.CheckLicence(_databaseRepository.SelectedDatabase, DialogService, RegistrationDatabase.BootstrapperPmf).Result;

            // Licensed: the database becomes the data context and its user list is loaded before
            // the label is cleared.
            if (_licenced)
            {
                _databaseRepository.SetDbContext(_databaseRepository.SelectedDatabase);
                LoadingLabel = _languageManager.CommonManager.CollectionWorkers;
                _databaseRepository.SelectedDatabase.Users = UserRepository.GetUsers().ToObservableCollection();
                LoadingLabel = _languageManager.CommonManager.DataLoading;
            }
            else
            {
                // Unlicensed: the database is deinitialised, and the early return keeps the
                // LicenceNotFound text shown instead of clearing it.
                RegistrationDatabase.Deinitialize(_settingsService.GetSettingUseOleAutomationIntegration(), 
                    _databaseRepository);
                IntegrationIconBackground = "#FF5400";
                LoadingLabel = _languageManager.CommonManager.LicenceNotFound;
                return;
            }

            LoadingLabel = "";
        }

        public bool CheckLicenceForChanngedDatabase()
        {
            InterfaceEnabled = false;
            // Checks only a selected database that is not yet Initialized; otherwise the current
            // _licenced is returned unchanged.
            if (_databaseRepository.SelectedDatabase != null && !_databaseRepository.SelectedDatabase.Initialized)
            {
                LoadingLabel = _languageManager.CommonManager.LicenceChecking;
                DatabaseSelectionEnabled = false;

                try
                {
                    CheckLicence();
                }
                catch (Exception ex)
                {
                    // An exception only clears the label. The result is then what CheckLicence
                    // last assigned, or the earlier value if the licence call itself threw before
                    // the assignment.
                    LoadingLabel = "";
                }

                DatabaseSelectionEnabled = true;
            }

            // The interface is re-enabled before returning, whether or not a check ran.
            InterfaceEnabled = true;
            return _licenced;
        }

        /// <summary>
        /// CodeScanned
        /// </summary>
        /// <param name="arg"></param>
        private Task CodeScanned(object arg)
        {
            // Passes the barcode service's own ScannedText, not the command parameter or this
            // class's ScaneedText.
            return BarCodesService.CodeScanned(BarCodesService.ScannedText);
        }
    }
}
