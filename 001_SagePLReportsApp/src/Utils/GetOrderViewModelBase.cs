/*
 * Backs an order lookup screen, keeping the chosen order in the shared OrderRepository so other
 * views read the same selection. When TextChangedCommand fires, FindOrder passes OrderText to
 * GetOrderByText, which queries IOrderService and then lets SetOrderStatus write the status line
 * and drop orders that may not be worked on. Loaded rebuilds the screen from whatever order the
 * repository already holds, and SelectOrdersFromList lets the user pick one of FoundOrders.
 * OrderRepository.SelectedOrder is the shared state: GetOrderByText, SetOrderStatus and Loaded all
 * read or clear it, and status text always follows the selection that is current when they run.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Sage.PL.Reports.Common;
using Sage.PL.Reports.Common.AsyncCommand;
using Sage.PL.Reports.Common.ExceptionHandling;
using Sage.PL.Reports.Model.DialogBox;
using Sage.PL.Reports.Model;
using Sage.PL.Reports.Model.Messages;
using Sage.PL.Reports.Model.Order;
using Sage.PL.Reports.Model.Utils;
using Sage.PL.Reports.Services.Interfaces;
using Sage.PL.Reports.Services.Interfaces.Navigation;
using Sage.PL.Reports.Services.Interfaces.Keyboards;
using Sage.PL.Reports.Services.Interfaces.Orders;

namespace Sage.PL.Reports.App.Utils
{
    public class GetOrderViewModelBase : NotifyPropertyChanged, IViewModel
    {
        private readonly ICleanerService _cleanerService;
        private readonly IOrderService _orderService;
        private readonly INavigationService _navigationService;
        private readonly IReportServices _reportServices;
        private readonly INumericKeyboardServices _numericKeyboardServices;
        private readonly IKeyboardServices _keyboardServices;
        private readonly IViews _views;

        public IOrderRepository OrderRepository { get; }
        public Sage.PL.Reports.Common.Language.MainManager.ILanguageManager LanguageManager { get; }

        /// <summary>
        /// Each command is built in the constructor from a method that finishes synchronously and
        /// returns a completed task.
        /// </summary>
        public ICommand TextChangedCommand { get; set; }
        public ICommand ClearOrderCommand { get; set; }
        public ICommand ShowKeyboardOrderCommand { get; set; }

        private ObservableCollection<Order> _foundOrders;

        public ObservableCollection<Order> FoundOrders
        {
            get { return _foundOrders; }
            set
            {
                _foundOrders = value;
                OnPropertyChanged(nameof(FoundOrders));
            }
        }

        private string _orderText;

        public string OrderText
        {
            get { return _orderText; }
            set
            {
                _orderText = value;
                OnPropertyChanged(nameof(OrderText));
            }
        }

        /// <summary>
        /// Starts as a single space, the same value GetOrderByText writes back when the input is
        /// empty.
        /// </summary>
        private string _statusLabelText = " ";

        public string StatusLabelText
        {
            get { return _statusLabelText; }
            set
            {
                _statusLabelText = value;
                OnPropertyChanged(nameof(StatusLabelText));
            }
        }

        private string _lastOrderNumber;
        public string LastOrderNumber
        {
            get => _lastOrderNumber;
            set
            {
                _lastOrderNumber = value;
                OnPropertyChanged(nameof(LastOrderNumber));
            }
        }

        public GetOrderViewModelBase(ICleanerService cleanerService, IOrderService orderService, INavigationService navigationService, IReportServices reportServices, INumericKeyboardServices numericKeyboardServices, IKeyboardServices keyboardServices, IViews views, IOrderRepository orderRepository, Sage.PL.Reports.Common.Language.MainManager.ILanguageManager languageManager)
        {
            _cleanerService = cleanerService;
            _orderService = orderService;
            _navigationService = navigationService;
            _reportServices = reportServices;
            _numericKeyboardServices = numericKeyboardServices;
            _keyboardServices = keyboardServices;
            _views = views;
            OrderRepository = orderRepository;
            LanguageManager = languageManager;

            TextChangedCommand = new AwaitableCommand(FindOrder, false);
            ClearOrderCommand = new AwaitableCommand(ClearOrder, false);
            ShowKeyboardOrderCommand = new AwaitableCommand(ShowKeyboardOrder, false);
        }

        /// <summary>
        /// Searches with the current OrderText rather than the command argument, and drops
        /// GetOrderByText's boolean result.
        /// </summary>
        private Task FindOrder(object arg)
        {
            GetOrderByText(OrderText);
            return Task.CompletedTask;
        }

        private Task ClearOrder(object arg)
        {
            _cleanerService.CleanWorkCardView();
            return Task.CompletedTask;
        }

        private Task ShowKeyboardOrder(object arg)
        {
            // The check stops a second open request when the keyboard is already showing.
            if (!_keyboardServices.IsKeyboardOpen)
            {
                _keyboardServices.ShowKeyboard();
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Writes the status line for OrderRepository.SelectedOrder as "&lt;status label&gt;
        /// &lt;DocNumber&gt;: &lt;state&gt;". Cancelled, Completed and Closed orders, and orders
        /// with no status, are removed from the repository, so only Opened and InProcess orders
        /// stay selected. With no selection at all, the not-found text is shown, or an empty string
        /// if that text is null.
        /// </summary>
        private void SetOrderStatus()
        {
            if (OrderRepository.SelectedOrder == null)
            {
                StatusLabelText = (LanguageManager.CommonManager.OrderIsNotFound ?? "");
                return;
            }

            var status = OrderRepository.SelectedOrder.OrderStatus;
            if (status.HasValue)
            {
                switch (status.GetValueOrDefault())
                {
                    case OrderStatus.Cancelled:
                        // The message is built before the selection is cleared, because it still
                        // reads DocNumber from the order being removed.
                        StatusLabelText = LanguageManager.CommonManager.OrderStatus + " " + OrderRepository.SelectedOrder.DocNumber + ": " + LanguageManager.CommonManager.Canceled;
                        OrderRepository.SelectedOrder = null;
                        break;
                    case OrderStatus.Opened:
                        StatusLabelText = LanguageManager.CommonManager.OrderStatus + " " + OrderRepository.SelectedOrder.DocNumber + ": " + LanguageManager.CommonManager.Opened;
                        break;
                    case OrderStatus.InProcess:
                        StatusLabelText = LanguageManager.CommonManager.OrderStatus + " " + OrderRepository.SelectedOrder.DocNumber + ": " + LanguageManager.CommonManager.InProcess;
                        break;
                    case OrderStatus.Completed:
                        StatusLabelText = LanguageManager.CommonManager.OrderStatus + " " + OrderRepository.SelectedOrder.DocNumber + ": " + LanguageManager.CommonManager.FinishedOrder;
                        OrderRepository.SelectedOrder = null;
                        break;
                    case OrderStatus.Closed:
                        StatusLabelText = LanguageManager.CommonManager.OrderStatus + " " + OrderRepository.SelectedOrder.DocNumber + ": " + LanguageManager.CommonManager.Closed;
                        OrderRepository.SelectedOrder = null;
                        break;
                }
            }
            else
            {
                // No status word is written here, so StatusLabelText keeps its previous value
                // while the selection is cleared.
                OrderRepository.SelectedOrder = null;
            }
        }

        /// <summary>
        /// Closes both on-screen keyboards, puts the selected order's DocNumber (or "") into
        /// OrderText, then re-checks its status.
        /// </summary>
        protected void Loaded()
        {
            if (this._keyboardServices.IsKeyboardOpen)
            {
                this._keyboardServices.CloseKeyboard(null);
            }

            if (this._numericKeyboardServices.IsNumericKeyboardOpen)
            {
                this._numericKeyboardServices.Close();
            }

            OrderText = this.OrderRepository.SelectedOrder?.DocNumber ?? "";

            // This must run before FoundOrders is filled: a cancelled, completed or closed order
            // is cleared here, so the check below leaves the list empty for it.
            this.SetOrderStatus();
            this.FoundOrders = new ObservableCollection<Order>();

            if (OrderRepository.SelectedOrder != null)
            {
                // Lists every order sharing the selected order's type and number, as returned by
                // the service.
                FoundOrders = _orderService.GetOrdersByTypeAndNumber(OrderRepository.SelectedOrder.OrderType, OrderRepository.SelectedOrder.Number).ToObservableCollection();
            }

            LastOrderNumber = _reportServices.GetLastUserOrderNumberForJob();

        }
        /// <summary>
        /// Returns true only when the service found an order. That is still true when
        /// SetOrderStatus then clears it, for example a cancelled order "A1" gives "&lt;status&gt;
        /// A1: &lt;Canceled&gt;", a null selection and true. Empty input clears both selections. A
        /// miss shows "&lt;not found&gt;: A1" and leaves any earlier selection in place. An
        /// exception shows the download error and clears both selections.
        /// </summary>
        protected bool GetOrderByText(string orderDocNumberText)
        {
            if (string.IsNullOrEmpty(orderDocNumberText))
            {
                StatusLabelText = " ";
                OrderRepository.SelectedOrder = null;
                OrderRepository.SelectedOperation = null;
                return false;
            }

            try
            {
                var order = _orderService.FindOrderByDocNumber(orderDocNumberText);
                if (order == null)
                {
                    StatusLabelText = LanguageManager.CommonManager.OrderIsNotFound + ": " + orderDocNumberText;
                    return false;
                }

                OrderRepository.SelectedOrder = order;
                SetOrderStatus();
            }
            catch (Exception)
            {
                StatusLabelText = LanguageManager.CommonManager.ErrorWithOrderDownloading;
                OrderRepository.SelectedOrder = null;
                OrderRepository.SelectedOperation = null;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Shows FoundOrders in the navigation service's selection view, labelled by DocNumber. The
        /// function passed to SelectionParam ignores its argument and returns the view that was
        /// open before, captured up front.
        /// </summary>
        protected async Task SelectOrdersFromList()
        {
            var selections = FoundOrders.Select(c => new SelectionItem(c.DocNumber, c, false)).ToList();
            var previousView = _navigationService.SelectedView;

            var result = await _navigationService.ShowSelectionView<Order>(new SelectionParam(_ => previousView)
            {
                FirstColumn = 0,
                ItemSource = selections
            }, true, true);

            // A result that is not an Order leaves OrderText unchanged. Setting OrderText does not
            // run a lookup on its own.
            if (result is Order selectedOrder)
            {
                OrderText = selectedOrder.DocNumber;
            }
        }
    }
}
