/*
 * Backs the view shown while an operation runs. The user enters good and bad quantities as text,
 * and Stop or Finish sends them to the report service, moving to the summary view on success. The
 * quantity setters normalise the text and keep a parsed double beside it, and ValidatedQuantity
 * and CanExecute read those doubles. Loaded resets both inputs, hides the extra top-bar button
 * when one is registered, and shows or collapses the quantity fields according to a setting.
 */
namespace Sage.PL.Reports.App.ViewModel
{
    using Common;
    using Common.AsyncCommand;
    using Common.Language.MainManager;
    using DialogBox.Interface;
    using Reports.Core;
    using Services.Interfaces;
    using Services.Interfaces.Api.Navigator;
    using Services.Interfaces.Keyboards;
    using Services.Interfaces.Machines;
    using Services.Interfaces.Navigation;
    using Services.Interfaces.Orders;
    using Services.Interfaces.Settings;
    using Services.Interfaces.User;
    using System.Globalization;
    using System.Threading.Tasks;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    /// StartedOperationViewModel
    /// </summary>
    public class StartedOperationViewModel : NotifyPropertyChanged, IViewModel
    {
        /// <summary>
        /// The report services
        /// </summary>
        private readonly IReportServices _reportServices;

        /// <summary>
        /// The service navigation
        /// </summary>
        private readonly INavigationService _navigationService;

        /// <summary>
        /// The dialog service
        /// </summary>
        private readonly IDialogService _dialogService;

        /// <summary>
        /// The order repository
        /// </summary>
        public IOrderRepository OrderRepository { get; }

        /// <summary>
        /// The user repository
        /// </summary>
        public IUserRepository UserRepository { get; }

        /// <summary>
        /// Exposed for binding only; this class makes no calls on it.
        /// </summary>
        public INumericKeyboardServices NumericKeyboardServices { get; }

        /// <summary>
        /// The machine center repository
        /// </summary>
        public IMachineCenterRepository MachineCenterRepository { get; }

        /// <summary>
        /// The language manager
        /// </summary>
        public ILanguageManager LanguageManager { get; }

        private readonly ISettingsService _settingsService;

        /// <summary>
        /// Used only in Loaded to hide the extra top-bar button.
        /// </summary>
        private readonly IPmfViewRegistry _pmfViewRegistry;

        /// <summary>
        /// _qtyMakedString storage
        /// </summary>
        string _qtyMakedString = string.Empty;

        /// <summary>
        /// _qtyRottenString storage
        /// </summary>
        string _qtyRottenString = string.Empty;

        /// <summary>
        /// _qtyMaked storage
        /// </summary>
        double _qtyMaked = 0;

        /// <summary>
        /// _qtyRotten storage
        /// </summary>
        double _qtyRotten = 0;

        /// <summary>
        /// Initializes a new instance of the <see cref="StartedOperationViewModel"/> class.
        /// </summary>
        /// <param name="orderRepository">The order repository.</param>
        /// <param name="reportServices"></param>
        /// <param name="userRepository"></param>
        /// <param name="numericKeyboardServices"></param>
        /// <param name="navigationService"> The service menu navigation</param>
        /// <param name="dialogService">The message dialog box view</param>
        /// <param name="machineCenterRepository">The machine center repository</param>
        /// <param name="languageManager">The language manager</param>
        public StartedOperationViewModel(
            IOrderRepository orderRepository,
            IReportServices reportServices,
            IUserRepository userRepository,
            INumericKeyboardServices numericKeyboardServices,
            INavigationService navigationService,
            IDialogService dialogService,
            IMachineCenterRepository machineCenterRepository,
            ILanguageManager languageManager,
            ISettingsService settingsService,
            IPmfViewRegistry pmfViewRegistry)
        {
            this._reportServices = reportServices;
            this._navigationService = navigationService;
            this._dialogService = dialogService;
            this.OrderRepository = orderRepository;
            this.UserRepository = userRepository;
            this.NumericKeyboardServices = numericKeyboardServices;
            this.MachineCenterRepository = machineCenterRepository;
            this.LanguageManager = languageManager;
            this._settingsService = settingsService;
            this._pmfViewRegistry = pmfViewRegistry;
            // Initializing commands
            this.StopCommand = new AwaitableCommand(this.Stop, this.CanExecute);
            this.LoadedCommand = new AwaitableCommand(this.Loaded, false);
            this.UnloadedCommand = new AwaitableCommand(this.Unloaded, false);
            this.FinishCommand = new AwaitableCommand(this.Finish, this.CanExecute);
        }

        /// <summary>
        /// LoadedCommand
        /// </summary>
        public AwaitableCommand LoadedCommand { get; set; }

        /// <summary>
        /// UnloadedCommand
        /// </summary>
        public AwaitableCommand UnloadedCommand { get; set; }

        /// <summary>
        /// StopCommand
        /// </summary>
        public ICommand StopCommand { get; set; }

        /// <summary>
        /// FinishCommand
        /// </summary>
        public ICommand FinishCommand { get; set; }

        /// <summary>
        /// _isAvailableDataEntry storage
        /// </summary>
        private Visibility _isAvailableDataEntry { get; set; }

        /// <summary>
        /// IsAvailableDataEntry
        /// </summary>
        public Visibility IsAvailableDataEntry
        {
            get => _isAvailableDataEntry;
            set
            {
                _isAvailableDataEntry = value;
                OnPropertyChanged(nameof(IsAvailableDataEntry));
            }
        }

        /// <summary>
        /// Loaded
        /// </summary>
        /// <param name="arg"></param>
        private Task Loaded(object arg)
        {
            // Assigning empty text runs the setters, whose failed parse resets both parsed
            // quantities to 0.
            this.QtyMakedString = string.Empty;
            this.QtyRottenString = string.Empty;

            if (_pmfViewRegistry.ExtraButtonOnTopBar != null)
            {
                _pmfViewRegistry.ExtraButtonOnTopBar.Visibility = Visibility.Hidden;
            }
            
            // When the setting asks to hide the fields, they are collapsed so they take no layout
            // space.
            if (_settingsService.GetSettingHideGoodAndBadQuantityFields())
            { 
                IsAvailableDataEntry = Visibility.Collapsed;
            }
            else
            {
                IsAvailableDataEntry = Visibility.Visible;
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Task after close view
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>The <see cref="Task"/></returns>
        private Task Unloaded(object arg)
        {
            // Nothing is released on unload.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Stop bookkeeping
        /// </summary>
        /// <returns>The <see cref="Task"/></returns>
        private Task Stop()
        {
            if (!ValidatedQuantity())
            {
                return Task.CompletedTask;
            }

            // The false flag is the only difference from Finish. Item1 reports success and Item2
            // carries the text shown on failure.
            var result = _reportServices.StopOperation(false, this._qtyMaked, this._qtyRotten);

            // Success switches to the view named "SummaryView"; failure stays on this view and
            // shows the returned text.
            if (result.Item1)
            {
                // Show summary view
                this._navigationService.SetViewCommand.Command.Execute("SummaryView");
            }
            else
            {
                _dialogService.ShowMessage(result.Item2);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Finish bookkeeping
        /// </summary>
        /// <returns>The <see cref="Task"/></returns>
        private Task Finish()
        {
            if (!ValidatedQuantity())
            {
                return Task.CompletedTask;
            }

            // Same flow as Stop, with the flag set to true.
            var result = _reportServices.StopOperation(true, this._qtyMaked, this._qtyRotten);

            if (result.Item1)
            {
                // Show summary view
                this._navigationService.SetViewCommand.Command.Execute("SummaryView");
            }
            else
            {
                _dialogService.ShowMessage(result.Item2);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// CanExecute method
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        private bool CanExecute(object arg)
        {
            // Zero counts as valid; only a negative parsed quantity disables the commands.
            if (this._qtyMaked < 0 || this._qtyRotten < 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// QtyMakedString
        /// </summary>
        public string QtyMakedString
        {
            get => _qtyMakedString;
            set
            {
                // All whitespace is removed and commas become dots before parsing with the
                // invariant culture. Example: "1 234,5" becomes "1234.5" and parses to 1234.5, and
                // "1,000" becomes "1.000" and parses to 1.0. Text that does not parse stays
                // displayed while the parsed value falls to 0.
                value = Regex.Replace(value, @"\s+", "");
                value = value.Replace(',', '.');
                _qtyMakedString = value;

                if (double.TryParse(_qtyMakedString, NumberStyles.Any, CultureInfo.InvariantCulture, out double v))
                {
                    _qtyMaked = v;
                }
                else
                {
                    _qtyMaked = 0;
                }

                OnPropertyChanged(nameof(QtyMakedString));
            }
        }

        /// <summary>
        /// QtyRottenString
        /// </summary>
        public string QtyRottenString
        {
            get => _qtyRottenString;
            set
            {
                // Same normalisation and parsing as QtyMakedString, feeding _qtyRotten.
                value = Regex.Replace(value, @"\s+", "");
                value = value.Replace(',', '.');
                _qtyRottenString = value;
                if (double.TryParse(_qtyRottenString, NumberStyles.Any, CultureInfo.InvariantCulture, out double v))
                {
                    _qtyRotten = v;
                }
                else
                {
                    _qtyRotten = 0;
                }

                OnPropertyChanged(nameof(QtyRottenString));
            }
        }

        /// <summary>
        /// Validated
        /// </summary>
        /// <returns></returns>
        private bool ValidatedQuantity()
        {
            // With the requirement setting off, any entered quantities pass this check.
            if (_settingsService.GetSettingRequireGoodOrBadQuantity())
            {
                bool _makedValued = true;
                bool _rottenValued = true;
                // The setter strips all whitespace, so these tests amount to the text being null
                // or empty.
                if (QtyMakedString == null || QtyMakedString == string.Empty || QtyMakedString == "" || QtyMakedString.Trim() == "")
                {
                    _makedValued = false;
                }

                if (QtyRottenString == null || QtyRottenString == string.Empty || QtyRottenString == "" || QtyRottenString.Trim() == "")
                {
                    _rottenValued = false;
                }

                // Neither field filled: refused with a message.
                if (!_makedValued && !_rottenValued)
                {
                    _dialogService.ShowMessage(LanguageManager.CommonManager.TheAmountOfGoodOrTheAmountOfBadMustBeReplenished);
                    return false;
                }
                else if (_makedValued && _qtyMaked > 0)
                {
                    // A filled good quantity above zero is enough, whatever the bad field holds.
                    return true;
                }
                else if (_rottenValued && _qtyRotten > 0)
                {
                    return true;
                }
                else if (_qtyMaked == 0 || _qtyRotten == 0)
                {
                    // Example: good "0" with bad empty gives a filled but zero good value and no
                    // bad value, so this branch refuses. Good empty with bad "3" already passed at
                    // the branch above.
                    _dialogService.ShowMessage(LanguageManager.CommonManager.TheAmountOfGoodOrTheAmountOfBadMustBeReplenished);
                    return false;
                }
            }

            return true;
        }
    }
}
