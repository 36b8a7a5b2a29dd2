/*
 * Runs the order lookup screen. Its commands call lookup helpers inherited from
 * GetOrderViewModelBase, which fill OrderRepository.SelectedOrder, and each lookup path then
 * reaches the same gate before switching to "WorkCardView". That gate needs a selected order whose
 * CheckStatus tuple has a true first item; otherwise the current view stays. The lookup always
 * runs before the gate, so the gate checks the order just chosen by text, from the list or by
 * document number.
 */
using Sage.PL.Reports.App.Utils;
using Sage.PL.Reports.Common.AsyncCommand;
using Sage.PL.Reports.Common.Language.MainManager;
using Sage.PL.Reports.Services.Interfaces;
using Sage.PL.Reports.Services.Interfaces.Keyboards;
using Sage.PL.Reports.Services.Interfaces.Navigation;
using Sage.PL.Reports.Services.Interfaces.Orders;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Sage.PL.Reports.App.ViewModel
{
    public class GetOrderViewModel : GetOrderViewModelBase
    {
        private readonly INavigationService _navigationService;

        private readonly IOrderService _orderService;

        private readonly IViews _views;

        /// <summary>
        /// Kept as a public property as well as being passed to the base constructor, so bindings
        /// on this view model can reach it.
        /// </summary>
        public IKeyboardServices KeyboardServices { get; }

        public GetOrderViewModel(ICleanerService cleanerService, IOrderService orderService,
            INavigationService navigationService, IReportServices reportServices,
            INumericKeyboardServices numericKeyboardServices,
            IKeyboardServices keyboardServices, IViews views, IOrderRepository orderRepository,
            ILanguageManager languageManager)
            : base(cleanerService, orderService, navigationService, reportServices, numericKeyboardServices,
                keyboardServices, views, orderRepository, languageManager)
        {
            _navigationService = navigationService;
            _orderService = orderService;
            _views = views;

            KeyboardServices = keyboardServices;

            // Each command wraps a private task method. SelectOrderByDocNumber acts only on a
            // string parameter, and the others ignore theirs.
            LoadedCommand = new AwaitableCommand(Loaded);
            UnloadedCommand = new AwaitableCommand(Unloaded);
            ShowWorkCardViewCommand = new AwaitableCommand(ShowWorkCardView);
            GoToLastOrderCommand = new AwaitableCommand(GoToLastOrder);
            SelectOrdersCommand = new AwaitableCommand(SelectOrders);
            SelectOrderByDocNumberCommand = new AwaitableCommand(SelectOrderByDocNumber);
            EnterPressedCommand = new AwaitableCommand(EnterPressed);
        }

        public ICommand LoadedCommand { get; set; }

        public ICommand UnloadedCommand { get; set; }

        public ICommand ShowWorkCardViewCommand { get; set; }

        public ICommand GoToLastOrderCommand { get; set; }

        public ICommand SelectOrdersCommand { get; set; }

        public ICommand SelectOrderByDocNumberCommand { get; set; }

        public ICommand EnterPressedCommand { get; set; }

        /// <summary>
        /// Adapts the command signature to the parameterless Loaded inherited from the base class
        /// and completes synchronously.
        /// </summary>
        private Task Loaded(object arg)
        {
            Loaded();
            return Task.CompletedTask;
        }

        private Task Unloaded(object arg)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Gate shared by the other commands: a null selection, or a CheckStatus tuple whose first
        /// item is false, leaves the current view unchanged.
        /// </summary>
        private Task ShowWorkCardView(object arg)
        {
            if (OrderRepository.SelectedOrder == null || !_orderService.CheckStatus(OrderRepository.SelectedOrder).Item1)
            {
                return Task.CompletedTask;
            }

            _navigationService.SetViewCommand.Execute("WorkCardView");

            return Task.CompletedTask;
        }

        /// <summary>
        /// OrderText is set to LastOrderNumber first, then that same text is looked up, and the
        /// usual gate decides whether the work card opens.
        /// </summary>
        private Task GoToLastOrder()
        {
            OrderText = LastOrderNumber;
            GetOrderByText(OrderText);
            ShowWorkCardView(null);
            return Task.CompletedTask;
        }

        /// <summary>
        /// The list selection is awaited before the check, so if SelectedOrder is still null
        /// afterwards, navigation is skipped.
        /// </summary>
        private async Task SelectOrders(object arg)
        {
            await SelectOrdersFromList();

            if (OrderRepository.SelectedOrder != null)
            {
                ShowWorkCardView(null);
            }
        }

        private Task SelectOrderByDocNumber(object arg)
        {
            if (arg is string orderNumber)
            {
                GetOrderByText(orderNumber);
                // Goes through the command instead of calling ShowWorkCardView directly, but both
                // end at the same gate.
                ShowWorkCardViewCommand.Execute(null);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Handles the Enter key. Unlike the other paths, it also requires the order view to be the
        /// selected view. An Enter press while another view is shown still looks up the order but
        /// never switches to the work card.
        /// </summary>
        public Task EnterPressed()
        {
            GetOrderByText(OrderText);

            if (OrderRepository.SelectedOrder == null || _navigationService.SelectedView != _views.GetOrder ||
                !_orderService.CheckStatus(OrderRepository.SelectedOrder).Item1)
            {
                return Task.CompletedTask;
            }

            _navigationService.SetViewCommand.Execute("WorkCardView");

            return Task.CompletedTask;
        }
    }
}
