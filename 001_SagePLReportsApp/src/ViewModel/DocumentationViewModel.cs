using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Sage.PL.Reports.Common;
using Sage.PL.Reports.Common.AsyncCommand;
using Sage.PL.Reports.Model.Documentation;
using Sage.PL.Reports.Model.WorkerPermissions;
using Sage.PL.Reports.Services.Interfaces;
using Sage.PL.Reports.Services.Interfaces.Orders;
using Sage.PL.Reports.Services.Interfaces.ProductionDocuments;
using Sage.PL.Reports.Services.Interfaces.User;

namespace Sage.PL.Reports.App.ViewModel
{
    /// <summary>
    /// Documentation screen: the attachments of the receipt, order or operation chosen on the order
    /// documentation screen. The print command is shared: a screen that prints something else (the
    /// label selection) puts its own command here and hands the attachment printing back with
    /// SetPrintCommand when it closes.
    /// </summary>
    public class DocumentationViewModel : NotifyPropertyChanged, IViewModel
    {
        private readonly IDocumentService _documentService;
        private readonly IProductionDocumentsService _productionDocumentsService;
        private readonly IUserRepository _userRepository;
        private readonly IOrderRepository _orderRepository;
        private readonly ICommand _printAttachmentCommand;
        private ICommand _printCommand;
        private bool _isPrinterEnabled;
        private ObservableCollection<DocumentBase> _documents = new ObservableCollection<DocumentBase>();

        public DocumentationViewModel(IDocumentService documentService, IProductionDocumentsService productionDocumentsService,
            IUserRepository userRepository, IOrderRepository orderRepository)
        {
            _documentService = documentService;
            _productionDocumentsService = productionDocumentsService;
            _userRepository = userRepository;
            _orderRepository = orderRepository;
            _printAttachmentCommand = new AwaitableCommand(PrintAttachment);
            _printCommand = _printAttachmentCommand;
            LoadedCommand = new AwaitableCommand(Loaded, false);
        }

        public ICommand LoadedCommand { get; }

        public ICommand PrintCommand
        {
            get => _printCommand;
            set
            {
                _printCommand = value;
                OnPropertyChanged();
            }
        }

        public bool IsPrinterEnabled
        {
            get => _isPrinterEnabled;
            set
            {
                _isPrinterEnabled = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<DocumentBase> Documents
        {
            get => _documents;
            set
            {
                _documents = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Puts printCommand in place (null: the attachment printing) and enables printing only for
        /// a worker who has the given permission.
        /// </summary>
        public void SetPrintCommand<T>(ICommand printCommand, Func<WorkerPermissions, T> permission)
        {
            PrintCommand = printCommand ?? _printAttachmentCommand;
            IsPrinterEnabled = _userRepository.IsPermitted(permission);
        }

        private Task Loaded(object arg)
        {
            SetPrintCommand(null, c => c.AttachmentPrinting);
            Documents = new ObservableCollection<DocumentBase>(_productionDocumentsService.GetDocuments(_documentService.GetDocumentationFor,
                _orderRepository.SelectedOrder, _orderRepository.SelectedOperation));
            return Task.CompletedTask;
        }

        /// <summary>
        /// The argument is the control that shows the attachment; its document goes to the printer
        /// the worker picks.
        /// </summary>
        private Task PrintAttachment(object arg)
        {
            var printDialog = new PrintDialog();
            if (arg is RichTextBox editor && printDialog.ShowDialog() == true)
            {
                printDialog.PrintDocument(((IDocumentPaginatorSource)editor.Document).DocumentPaginator, string.Empty);
            }

            return Task.CompletedTask;
        }
    }
}
