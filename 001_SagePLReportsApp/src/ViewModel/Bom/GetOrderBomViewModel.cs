/*
 * View model for choosing a production order before opening BOM and inventory views. It extends
 * GetOrderViewModelBase and wraps its own handlers in AwaitableCommand instances that share the
 * order repository. On load it may add a top-bar button bound to FinishOrderCommand. Navigate
 * first looks the order up from the typed text, then switches the navigation service's view if an
 * order is selected and the user is permitted. FinishOrder runs settings-driven checks before
 * asking for confirmation and finishing the order. Every handler except SelectOrders returns an
 * already completed task.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using Sage.PL.Reports.Common;
using Sage.PL.Reports.Common.AsyncCommand;
using Sage.PL.Reports.Common.Language.MainManager;
using Sage.PL.Reports.DialogBox;
using Sage.PL.Reports.DialogBox.Enum;
using Sage.PL.Reports.DialogBox.Interface;
using Sage.PL.Reports.Model;
using Sage.PL.Reports.Model.ProductionSettings;
using Sage.PL.Reports.Model.Utils;
using Sage.PL.Reports.Services.Interfaces;
using Sage.PL.Reports.Services.Interfaces.Api.Navigator;
using Sage.PL.Reports.Services.Interfaces.Bom;
using Sage.PL.Reports.Services.Interfaces.Keyboards;
using Sage.PL.Reports.Services.Interfaces.Navigation;
using Sage.PL.Reports.Services.Interfaces.Orders;
using Sage.PL.Reports.Services.Interfaces.Settings;
using Sage.PL.Reports.Services.Interfaces.User;
using Sage.PL.Reports.App.Utils;

namespace Sage.PL.Reports.App.ViewModel.Bom
{
    public class GetOrderBomViewModel : GetOrderViewModelBase
    {
        public IKeyboardServices KeyboardServices { get; }
        public GetOrderBomViewModel(IUserRepository userRepository, IDialogService dialogService, IPmfViewRegistry pmfViewRegistry,
            ISettingsService settingsService, ICleanerService cleanerService, IOrderService orderService, INavigationService navigationService, IReportServices reportServices,
            INumericKeyboardServices numericKeyboardServices, IKeyboardServices keyboardServices, IViews views, IOrderRepository orderRepository, ILanguageManager languageManager)
            : base(cleanerService, orderService, navigationService, reportServices, numericKeyboardServices, keyboardServices, views, orderRepository, languageManager)
        {
            // The base class receives most of the same services. This class keeps its own
            // references as well, since it also needs the user repository, dialog service, view
            // registry and settings service, which the base does not take.
            KeyboardServices = keyboardServices;
            _orderRepository = orderRepository;
            _navigationService = navigationService;
            _orderService = orderService;
            _userRepository = userRepository;
            _dialogService = dialogService;
            _pmfViewRegistry = pmfViewRegistry;
            _settingsService = settingsService;
            LoadedCommand = new AwaitableCommand(Loaded);
            UnloadedCommand = new AwaitableCommand(Unloaded);
            GoToLastOrderCommand = new AwaitableCommand(GoToLastOrder);
            NavigateCommand = new AwaitableCommand(Navigate);
            SelectOrdersCommand = new AwaitableCommand(SelectOrders);
            FinishOrderCommand = new AwaitableCommand(FinishOrder);
            EnterPressedCommand = new AwaitableCommand(EnterPressed);
        }

        public ICommand LoadedCommand { get; set; }
        public ICommand UnloadedCommand { get; set; }
        public ICommand GoToLastOrderCommand { get; set; }
        public ICommand NavigateCommand { get; set; }
        public ICommand SelectOrdersCommand { get; set; }
        public ICommand FinishOrderCommand { get; set; }
        public ICommand EnterPressedCommand { get; set; }

        IUserRepository _userRepository;
        private IPmfViewRegistry _pmfViewRegistry;
        private IOrderRepository _orderRepository;
        private INavigationService _navigationService;
        private IDialogService _dialogService;
        private IOrderService _orderService;
        private ISettingsService _settingsService;

        private Task Loaded(object arg)
        {
            // The FinishOrder permission decides whether the finish-order button appears at all.
            // The call here passes false as the second argument, while the FinishOrder handler
            // passes true.
            if (_userRepository.IsPermitted<bool>(d => d.FinishOrder, false))
            {
                // The button sits on the shared top bar and runs FinishOrderCommand, so it goes
                // through the same checks as the handler below.
                _pmfViewRegistry.ExtraButtonOnTopBar = new ButtonDescription
                {
                    Caption = "Zakończ zlecenie",
                    Visibility = System.Windows.Visibility.Visible,
                    Command = FinishOrderCommand,
                    VectorIconPath =
                        "M18,8A2,2 0 0,1 20,10V20A2,2 0 0,1 18,22H6C4.89,22 4,21.1 4,20V10A2,2 0 0,1 6,8H15V6A3,3 0 0,0 12,3A3,3 0 0,0 9,6H7A5,5 0 0,1 12,1A5,5 0 0,1 17,6V8H18M12,17A2,2 0 0,0 14,15A2,2 0 0,0 12,13A2,2 0 0,0 10,15A2,2 0 0,0 12,17Z"
                };
            }
            // Calls the parameterless Loaded of the base class; a call with no argument cannot
            // resolve to this one-parameter handler.
            Loaded();
            return Task.CompletedTask;
        }
        private Task Unloaded(object arg) => Task.CompletedTask;
        private Task GoToLastOrder()
        {
            // Puts LastOrderNumber into the order text and looks it up, just as typing it and
            // pressing Enter would.
            OrderText = LastOrderNumber;
            GetOrderByText(OrderText);
            return Task.CompletedTask;
        }
        private Task Navigate(object x)
        {
            // Looks the order up from the current text before the checks below read SelectedOrder.
            EnterPressed();
            // A command parameter that is not a string does nothing beyond the lookup above.
            if (x is string viewName)
            {
                try
                {
                    // With no selected order, the request is ignored without any message.
                    if (_orderRepository.SelectedOrder == null)
                    {
                        return Task.CompletedTask;
                    }
                    // View names that are refused or not recognised by IsPermitted are also
                    // ignored without a message.
                    if (!IsPermitted(viewName))
                    {
                       
                        return Task.CompletedTask;
                    }
                    // The top-bar button added in Loaded is cleared before the view changes.
                    _pmfViewRegistry.ExtraButtonOnTopBar = null;
                    // The view name is used as a key into the application resources. A missing
                    // key, or a resource of another type, yields null here rather than an
                    // exception.
                    _navigationService.SelectedView = System.Windows.Application.Current.Resources[viewName] as Common.Navigation.NavigationDataTemplate;
                    KeyboardServices.CloseKeyboard();
                }
                catch (Exception e)
                {
                    // Any exception from the steps above is turned into an OK message with a
                    // FadeTime of 3 instead of propagating.
                    _dialogService.ShowMessage(new DialogParams
                    {
                        DialogButtons = DialogButtons.OK,
                        FadeOptions = new FadeOptions { FadeTime = 3 },
                        Text = LanguageManager.CommonManager.ThereIsNoViewWithThatName ?? "",
                        YesButtonText = "Ok",
                    });
                }
            }

            return Task.CompletedTask;
        }
        private async Task SelectOrders(object arg)
        {
            // The user returns through ReturnCommand only if an order ended up selected; otherwise
            // they stay on this view.
            await SelectOrdersFromList();
            if (OrderRepository.SelectedOrder != null)
            {
                _navigationService.ReturnCommand.Execute(null);
            }
        }
        private Task FinishOrder(object arg)
        {
            // Users without the FinishOrder permission get no response at all.
            if (_userRepository.IsPermitted<bool>(d => d.FinishOrder, true))
            {
                if (OrderRepository.SelectedOrder == null)
                {
                    _dialogService.ShowMessage(LanguageManager.CommonManager.NoOrderSelected ?? "");
                    return Task.CompletedTask;
                }
                // NotStarted orders are rejected; every other status goes on to the checks.
                if (OrderRepository.SelectedOrder.OrderStatus == OrderStatus.NotStarted)
                {
                    _dialogService.ShowMessage(LanguageManager.CommonManager.AJobThatHasNotBeenStartedCannotBeCompleted ?? "");
                    return Task.CompletedTask;
                }

                bool checkIncomDocExists = false;
                // The check runs only when the setting's value is exactly "1". Any other value, or
                // a missing setting (null through ?.), turns it off.
                if (_settingsService.GetProductionSetting(Manufacturing.Module.Defs.ParametersCheckIncomDocExists)?.Value == "1")
                {
                    checkIncomDocExists = true;
                }
                if (checkIncomDocExists)
                {
                    string incomDocInfo = _orderService.CheckIncomDocExists(OrderRepository.SelectedOrder.ID);
                    // A non-empty message from the service is shown and stops the finish; null or
                    // empty means the check passed.
                    if (!string.IsNullOrEmpty(incomDocInfo))
                    {
                        _dialogService.ShowMessage(incomDocInfo);
                        return Task.CompletedTask;
                    }
                }
                
                bool checkFinishedStartedJobExist = false;
                // Same pattern as the document check: the setting value "1" turns on the
                // started-job check, and a non-empty message stops the finish.
                if (_settingsService.GetProductionSetting(Manufacturing.Module.Defs.ParametersCheckFinishedStartedJob)?.Value == "1")
                {
                    checkFinishedStartedJobExist = true;
                }
                if (checkFinishedStartedJobExist)
                {
                    string finishInfo = _orderService.CheckFinishedStartedJobExist(OrderRepository.SelectedOrder.ID);

                    if (!string.IsNullOrEmpty(finishInfo))
                    {
                        _dialogService.ShowMessage(finishInfo);
                        return Task.CompletedTask;
                    }
                    
                }

                // The confirmation text begins with the result of a new
                // CheckFinishedStartedJobExist call, made whether or not that setting is on,
                // followed by a line break and the question. Anything but Yes leaves the order
                // untouched.
                if (_dialogService.ShowDialog(new DialogParams
                {
                    Text = _orderService.CheckFinishedStartedJobExist(OrderRepository.SelectedOrder.ID)
                                            + System.Environment.NewLine + LanguageManager.CommonManager.DoYouWantToFinishTheOrder,
                    DialogButtons = DialogButtons.YesNo
                })== DialogResult.Yes)
                {
                    // Only when the service reports success are the selection and order text
                    // cleared, so the screen is ready for the next order.
                    if (_orderService.FinishOrder(_orderRepository.SelectedOrder))
                    {
                        _dialogService.ShowMessage(LanguageManager.CommonManager.TheOrderHasBeenCompleted ?? "");
                        _orderRepository.SelectedOrder = null;
                        OrderText = "";
                    }
                    else
                    {
                        _dialogService.ShowMessage(LanguageManager.CommonManager.ThereWasProblemTryingToChangeTheStatusOfTheOrder ?? "");
                    }
                }
            }
            return Task.CompletedTask;
        }


        /// <summary>
        /// Public, and also called from Navigate and through EnterPressedCommand; it always looks
        /// up whatever OrderText holds at that moment.
        /// </summary>
        public Task EnterPressed()
        {
            GetOrderByText(OrderText);
            return Task.CompletedTask;
        }
        /// <summary>
        /// Acts as a whitelist of view names. InventoryIncomeView is always allowed, each other
        /// listed view depends on one permission checked with true as the second argument, and any
        /// unlisted name is refused.
        /// </summary>
        private bool IsPermitted(string viewName)
        {
            switch (viewName)
            {
                case "InventoryIncomeView":
                    return true;

                case "InventoryIssueView":
                    return _userRepository.IsPermitted<bool>(c => c.InventoryIssue, true);

                case "BomTableView":
                    return _userRepository.IsPermitted<bool>(c => c.BomTable, true);

                case "IssueCorrectionView":
                    return _userRepository.IsPermitted<bool>(c => c.InventoryIssueCorrection, true);

                case "InventoryIncomeCorrectionView":
                    return _userRepository.IsPermitted<bool>(c => c.InventoryIncomeCorrection, true);

                case "InventoryTrashView":
                    return _userRepository.IsPermitted<bool>(c => c.InventoryTrash, true);

                case "IncomeDocumentToPrintSelectionView":
                    return _userRepository.IsPermitted<bool>(c => c.ProductLabelPrinting, true);
                
                default:
                    return false;

            }
        }
    }
}
