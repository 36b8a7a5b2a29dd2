/*
 * Lets the user pick whether documentation is looked up by receipt, by order or by operation, and
 * then opens it. Toggle stores the pressed type and asks CanExecute whether the selection it needs
 * exists in OrderRepository. If it does, Toggle sets the three toggle flags so that only the
 * pressed button shows as checked, and calls ShowDocumentation. ShowDocumentation copies the
 * choice onto the document service, navigates, and closes the keyboard. CanExecute also sets
 * ButtonEnabler, so the view can bind to whether it is null.
 */
using Sage.PL.Reports.Common.AsyncCommand;
using Sage.PL.Reports.Common.Language.MainManager;
using Sage.PL.Reports.Model;
using Sage.PL.Reports.Model.Messages;
using Sage.PL.Reports.App.Utils;
using Sage.PL.Reports.Services.Interfaces;
using Sage.PL.Reports.Services.Interfaces.Keyboards;
using Sage.PL.Reports.Services.Interfaces.Navigation;
using Sage.PL.Reports.Services.Interfaces.Orders;
using System.Threading.Tasks;
using System.Windows.Input;
using IKeyboard = Sage.PL.Reports.Services.Interfaces.IKeyboardServices;

namespace Sage.PL.Reports.App.ViewModel
{
    /// <summary>
    /// The OrderRepository read by CanExecute comes from GetOrderViewModelBase, along with the
    /// parameterless Loaded called on load.
    /// </summary>
    public class GetOrderDocumentationViewModel : GetOrderViewModelBase
    {
        private readonly IDocumentService _documentService;
        private readonly INavigationService _navigationService;
        private readonly IKeyboard _keyboardServices;

        public ICommand LoadedCommand { get; set; }
        public ICommand UnloadedCommand { get; set; }
        public ICommand ShowDocumentationCommand { get; set; }
        public ICommand ToggleCommand { get; set; }

        /// <summary>
        /// Only null versus non-null carries meaning here. CanExecute stores a fresh object when a
        /// documentation lookup is possible and null when it is not.
        /// </summary>
        private object _buttonEnabler;
        private DocumentationTypeToggled _documentationTypeToggled;
        private bool? _receiptToggled = false;
        private bool? _orderToggled = false;
        /// <summary>
        /// Unlike the other two flags, this one starts as null, the default for bool?, until
        /// TogglePressed first assigns it.
        /// </summary>
        private bool? _operationToggled;

        public GetOrderDocumentationViewModel(IDocumentService documentService, ICleanerService cleanerService,
            IOrderService orderService, INavigationService navigationService, IReportServices reportServices,
            INumericKeyboardServices numericKeyboardServices, IKeyboard keyboardServices, IViews views,
            IOrderRepository orderRepository, ILanguageManager languageManager) :
            base(cleanerService, orderService, navigationService, reportServices, numericKeyboardServices,
                    keyboardServices, views, orderRepository, languageManager)
        {
            _documentService = documentService;
            _navigationService = navigationService;
            _keyboardServices = keyboardServices;
            LoadedCommand = new AwaitableCommand(Loaded);
            UnloadedCommand = new AwaitableCommand(Unloaded);
            ShowDocumentationCommand = new AwaitableCommand(ShowDocumentation);
            ToggleCommand = new AwaitableCommand(Toggle);
        }

        public object ButtonEnabler
        {
            get => _buttonEnabler;
            set
            {
                _buttonEnabler = value;
                OnPropertyChanged();
            }
        }

        public DocumentationTypeToggled DocumentationTypeToggled
        {
            get => _documentationTypeToggled;
            set
            {
                _documentationTypeToggled = value;
                OnPropertyChanged();
            }
        }

        public bool? ReceiptToggled
        {
            get => _receiptToggled;
            set
            {
                _receiptToggled = value;
                OnPropertyChanged();
            }
        }

        public bool? OrderToggled
        {
            get => _orderToggled;
            set
            {
                _orderToggled = value;
                OnPropertyChanged();
            }
        }

        public bool? OperationToggled
        {
            get => _operationToggled;
            set
            {
                _operationToggled = value;
                OnPropertyChanged();
            }
        }

        private Task Loaded(object arg)
        {
            // Forwards to the parameterless Loaded overload. The command argument is discarded.
            Loaded();
            return Task.CompletedTask;
        }

        private Task Unloaded(object arg)
        {
            return Task.CompletedTask;
        }

        private Task ShowDocumentation(object arg)
        {
            // For None no case matches, so the service keeps whatever GetDocumentationFor value it
            // held before.
            switch (DocumentationTypeToggled)
            {
                case DocumentationTypeToggled.ForReceipt:
                    _documentService.GetDocumentationFor = GetDocumentationFor.ReceiptNumber;
                    break;
                case DocumentationTypeToggled.ForOrder:
                    _documentService.GetDocumentationFor = GetDocumentationFor.OrderNumber;
                    break;
                case DocumentationTypeToggled.ForOperation:
                    _documentService.GetDocumentationFor = GetDocumentationFor.OperationNumber;
                    break;
            }

            // Navigation is skipped for None, but the keyboard is still closed below.
            if (DocumentationTypeToggled != DocumentationTypeToggled.None)
            {
                _navigationService.GoToDocumentation(_documentService.GetDocumentationFor);
            }

            _keyboardServices.CloseKeyboard();

            return Task.CompletedTask;
        }

        /// <summary>
        /// Only a boxed DocumentationTypeToggled argument is handled; anything else is ignored. The
        /// pressed type is stored first, so the guard checks that the order or operation it needs
        /// is selected.
        /// </summary>
        private Task Toggle(object arg)
        {
            if (arg is DocumentationTypeToggled)
            {
                var documentationTypeToggled = (DocumentationTypeToggled)arg;
                // Stored before CanExecute runs, because CanExecute reads this property to decide
                // which selection is required.
                DocumentationTypeToggled = documentationTypeToggled;

                // When the required selection is missing, the toggle flags stay as they were.
                // DocumentationTypeToggled still holds the new value, and ButtonEnabler is now
                // null.
                if (CanExecute())
                {
                    switch (documentationTypeToggled)
                    {
                        //Toggle buttons are in an initial state they don't work as radio and can be clicked more than one.
                        //Without this if they will stuck ToggleButtonIsChecked in True state.
                        case DocumentationTypeToggled.None:
                        case DocumentationTypeToggled.ForReceipt:
                            // The argument order is order, receipt, operation. So (false, true,
                            // false) leaves only ReceiptToggled true.
                            TogglePressed(false, true, false);
                            DocumentationTypeToggled = DocumentationTypeToggled.ForReceipt;
                            break;
                        case DocumentationTypeToggled.ForOrder:
                            // The omitted third argument defaults to false, so only OrderToggled
                            // ends up true.
                            TogglePressed(true, false);
                            DocumentationTypeToggled = DocumentationTypeToggled.ForOrder;
                            break;
                        case DocumentationTypeToggled.ForOperation:
                            TogglePressed(false, false, true);
                            DocumentationTypeToggled = DocumentationTypeToggled.ForOperation;
                            break;
                    }

                    // Choosing a toggle opens the documentation at once. No separate confirm step
                    // is needed.
                    ShowDocumentation(null);
                }
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Receipt and order lookups both need a selected order, while an operation lookup needs a
        /// selected operation. The result is mirrored into ButtonEnabler as a side effect.
        /// </summary>
        private bool CanExecute()
        {
            switch (DocumentationTypeToggled)
            {
                case DocumentationTypeToggled.ForReceipt:
                case DocumentationTypeToggled.ForOrder:
                    if (OrderRepository.SelectedOrder != null)
                    {
                        ButtonEnabler = new object();
                        return true;
                    }
                    break;
                case DocumentationTypeToggled.ForOperation:
                    if (OrderRepository.SelectedOperation != null)
                    {
                        ButtonEnabler = new object();
                        return true;
                    }
                    break;
                case DocumentationTypeToggled.None:
                    ButtonEnabler = null;
                    return false;
            }

            // Reached when the needed order or operation is null, or when the value is none of the
            // named cases.
            ButtonEnabler = null;
            return false;
        }

        /// <summary>
        /// Each parameter defaults to false, so callers pass only the leading flags that differ.
        /// </summary>
        private void TogglePressed(bool? orderToggled = false, bool? receiptToggled = false,
            bool? operationToggled = false)
        {
            OrderToggled = orderToggled;
            ReceiptToggled = receiptToggled;
            OperationToggled = operationToggled;
        }
    }
}
