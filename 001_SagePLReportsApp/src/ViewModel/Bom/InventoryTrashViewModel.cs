/*
 * Backs a screen where the operator books waste (trash) produced by the currently selected order
 * into stock. Loading fetches the order's trash lines and their already accepted quantities. The
 * operator picks a line through a selection view and types a quantity, which is parsed into a
 * decimal. Issuing then re-checks the accepted quantity, asks for confirmation, runs the document
 * creation on a worker thread while shell navigation and logout are disabled, and refreshes the
 * totals afterwards. SelectedTrash, Trashes and the parsed quantity are the state shared by these
 * steps, and optional delegates let a host hook in before and after loading and after a document
 * is created.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Sage.PL.Reports.Common;
using Sage.PL.Reports.Common.AsyncCommand;
using Sage.PL.Reports.Common.Language.MainManager;
using Sage.PL.Reports.Common.Navigation;
using Sage.PL.Reports.DialogBox;
using Sage.PL.Reports.DialogBox.Enum;
using Sage.PL.Reports.DialogBox.Interface;
using Sage.PL.Reports.Model;
using Sage.PL.Reports.Model.Bom;
using Sage.PL.Reports.Model.DTO;
using Sage.PL.Reports.Model.Utils;
using Sage.PL.Reports.Model.WorkerPermissions;
using Sage.PL.Reports.Services.Interfaces.Api.ModuleLoaders;
using Sage.PL.Reports.Services.Interfaces.Bom;
using Sage.PL.Reports.Services.Interfaces.Database;
using Sage.PL.Reports.Services.Interfaces.Inventory;
using Sage.PL.Reports.Services.Interfaces.Keyboards;
using Sage.PL.Reports.Services.Interfaces.Navigation;
using Sage.PL.Reports.Services.Interfaces.Orders;
using Sage.PL.Reports.Services.Interfaces.User;
using Sage.PL.Reports.Services.Interfaces.ViewModels;

namespace Sage.PL.Reports.App.ViewModel.Bom
{
    /// <summary>
    /// View model for accepting waste of the selected order; it is bound to the view through
    /// commands and change-notifying properties, and it reads the current order from
    /// OrderRepository.SelectedOrder on every step.
    /// </summary>
    public class InventoryTrashViewModel : NotifyPropertyChanged, IViewModel
    {
        /// <summary>
        /// repozytorium dostępu do zasobów zewnętrznych
        /// </summary>
        private readonly IUserRepository _userRepository;
        private readonly IOrderService _orderService;
        private readonly IDialogService _dialogService;

        private readonly IViews _views;
        private readonly INavigationService _navigationService;

        private readonly IBomService _bomService;
        private readonly IInventoryService _inventoryService;
        private readonly IDatabaseRepository _databaseRepository;
        private readonly IServiceLoader _serviceLoader;
          

        public InventoryTrashViewModel(IOrderRepository orderRepository, ILanguageManager languageManager, INumericKeyboardServices numericKeyboardServices, IUserRepository userRepository, IOrderService orderService, IDialogService dialogService, IViews views, INavigationService navigationService, IBomService bomService, IInventoryService inventoryService, IDatabaseRepository databaseRepository,IServiceLoader serviceLoader)
        {
            // Loaded ignores the command argument, while the other commands receive it; the three
            // hook delegates start as null and are only invoked when a host assigns them.
            LoadedCommand = new AwaitableCommand(Loaded);
            UnloadedCommand = new AwaitableCommand(Unloaded);
            OrderRepository = orderRepository;
            SelectionViewCommand = new AwaitableCommand(ChangeTrash);
            LanguageManager = languageManager;
            NumericKeyboardServices = numericKeyboardServices;
            _userRepository = userRepository;
            _orderService = orderService;
            _dialogService = dialogService;
            _views = views;
            _navigationService = navigationService;
            _bomService = bomService;
            _inventoryService = inventoryService;
            _databaseRepository = databaseRepository;
            _serviceLoader = serviceLoader;

            MakeInventoryDocCommand = new AwaitableCommand(MakeIncomeInventoryDocument);

            AfterCreateDocument = null;
            BeforeLoaded = null;
            AfterLoaded = null;
        }

        /// <summary>
        /// repozytorium zlepceń zleceń
        /// </summary>
        public IOrderRepository OrderRepository { get; }

        #region COMMANDS

      
        /// <summary>
        /// Polecenie wywoływane w momencje załadowania widoku
        /// </summary>
        public ICommand LoadedCommand { get; set; }

        /// <summary>
        /// Polecenie wywoływane w momencje zawarcia widoku
        /// </summary>
        public ICommand UnloadedCommand { get; set; }

        public ICommand SelectionViewCommand { get; set; }
        public ICommand MakeInventoryDocCommand { get; set; }
        #endregion

        /// <summary>
        /// Receives LastDocumentInfo after a successful document creation, whereas BeforeLoaded and
        /// AfterLoaded receive this view model.
        /// </summary>
        public TrashViewDelegate AfterCreateDocument { get; set; }
        public TrashViewDelegate BeforeLoaded { get; set; }
        public TrashViewDelegate AfterLoaded { get; set; }

        /// <summary>
        /// Runs synchronously and returns a completed task, so the awaitable command finishes as
        /// soon as loading is done.
        /// </summary>
        private Task Loaded()
        {
            try
            {
                BeforeLoaded?.Invoke(this);
                ProgressBarVisibility = Visibility.Collapsed;
                IncomeQuantityUoM = "";
                IncomeQuantitySelected = string.Empty;

                // When the view comes back for the same order and a line is still selected, the
                // list is not fetched again, so the selection and its totals survive navigation;
                // only the unit and the typed quantity are reset.
                if (SelectedTrash != null && SelectedTrash.OrderId == OrderRepository.SelectedOrder.ID)
                {
                   
                    IncomeQuantityUoM = SelectedTrash.ItemUoM;
                    IncomeQuantitySelected = string.Empty;
                    return Task.CompletedTask;
                }

                // From here on the view starts fresh for a new order, so the old site code and
                // selection are dropped before the list is fetched.
                InventoryCode = null;
                SelectedTrash = null;
                Trashes = _orderService.GetOrderTrashes(OrderRepository.SelectedOrder.ID);
                if (Trashes == null)
                {
                    _dialogService.ShowMessage(LanguageManager.CommonManager.NoWasteFound ?? "");
                    Trashes = null;
                    return Task.CompletedTask;
                }

                // In this branch, as in the null branch above and in the early return for a kept
                // selection, AfterLoaded is not invoked.
                if (Trashes.Count == 0)
                {
                    _dialogService.ShowMessage(LanguageManager.CommonManager.TheOrderHasNoDefinedWaste ?? "");
                    Trashes = null;
                    return Task.CompletedTask;
                }

                // A single line is selected automatically and its site code and accepted quantity
                // are loaded. With several lines, no line is selected, and each line's accepted
                // total is computed so the selection list can show it.
                if (Trashes.Count == 1)
                {
                    SelectedTrash = Trashes.First();
                    GetSelectedTrashDetails();
                }
                else
                {
                    //Pobranie sumy ilości odpadów dla zlecenia
                    var trashDocs = _bomService.GetTrashDocuments(OrderRepository.SelectedOrder.ID);

                    if (trashDocs != null && trashDocs.Count > 0)
                    {
                        foreach (var trash in Trashes)
                        {
                            // Totals the document quantities booked against this line, counting a
                            // null QTY as 0; for example, documents with TrashLine equal to the
                            // line's Id and QTY 2, 3 and null give 5.
                            trash.TrashIncomeQuantity = trashDocs.Where(d => d.TrashLine == trash.Id).Sum(d => d.QTY ?? 0);
                        }
                    }
                }

                AfterLoaded?.Invoke(this);
            }
            catch (Exception e)
            {
                // The message includes the full exception text, and clearing Trashes makes
                // ChangeTrash report that no waste was found.
                _dialogService.ShowMessage(String.Format("{0}\n{1}", LanguageManager.CommonManager.ThereWasAProblemInPickingUpTheWaste, e));
                Trashes = null;
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Metoda wywoływanaa w momencie zawierania widoku
        /// </summary>
        /// <param name="arg"></param>
        private Task Unloaded(object arg)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Creates the stock document for the typed quantity of the selected line after permission,
        /// selection and quantity checks and two confirmations. The result is exposed in
        /// LastDocumentInfo.
        /// </summary>
        private async Task MakeIncomeInventoryDocument(object arg)
        {
            // Reset first, so after any early return below LastDocumentInfo is an empty list
            // rather than the previous document.
            LastDocumentInfo = new List<object>();

            // Without the InventoryTrash permission, the method returns without showing anything
            // further.
            if (!_userRepository.IsPermitted((WorkerPermissions c) => c.InventoryTrash)) return;

            if (SelectedTrash == null)
            {
                _dialogService.ShowMessage(LanguageManager.CommonManager.NoWasteWasSelectedForAcceptance ?? "");
                return;
            }

            // _incomeQuantity is only set by the IncomeQuantitySelected setter; unparseable or
            // empty input leaves it at 0, which stops here.
            if (_incomeQuantity <= 0)
            {
                _dialogService.ShowMessage(LanguageManager.CommonManager.TheAcceptableQuantityMustBeGreaterThanZero ?? "");
                return;
            }

            MakeInventoryDocumentParam parameters = new MakeInventoryDocumentParam(StockDocKind.STDIssue, _incomeQuantity)
            {
                IsTrashIncome = true,
                TrashItem = SelectedTrash
            };
             
            // Re-reads the accepted quantity from the stored documents, because it may have
            // changed since the list was shown. For example, if 10 was shown and 12 is now booked,
            // the operator is asked whether to continue.
            var currenTrashIncomeQuantity = SelectedTrash?.TrashIncomeQuantity;
            GetSelectedTrashDetails();
            var newTrashIncomeQuantity = SelectedTrash?.TrashIncomeQuantity;

            if (currenTrashIncomeQuantity != newTrashIncomeQuantity)
            {
                if (_dialogService.ShowDialog(new DialogParams()
                {
                    DialogButtons = DialogButtons.YesNo,
                    Text = $"Ilość przyjętego odpadu uległa zmienia z {currenTrashIncomeQuantity} na {newTrashIncomeQuantity}, czy chcesz kontunować?"
                }) == DialogResult.No) return;
            }

            if (_dialogService.ShowDialog(new DialogParams()
            {
                DialogButtons = DialogButtons.YesNo,
                Text = LanguageManager.CommonManager.WantToCreateDocument
            }) == DialogResult.No) return;

            ProgressBarText = LanguageManager.CommonManager.TheDocumentIsBeingIssued ?? "";
            ProgressBarVisibility = Visibility.Visible;

            //---Blokuje przyciski nawigacyjne
            var vm = _serviceLoader.ResolveType<IShellViewModel>();
            // Navigation and logout stay disabled while the document is created in the background,
            // so the operator cannot leave the view during the call.
            vm.NaviagtionButtonsEnabled = false;
            vm.IsLogoutEnabled = false;

            // Runs on a worker thread to keep the UI responsive; the returned object is cast to a
            // tuple of the feedback message and the document info.
            Tuple<FeedbackMessage, List<object>> result = await Task.Run(
                () => (Tuple<FeedbackMessage, List<object>>)_bomService.MakeInventoryDocument(parameters)
            );
             

            //---Ustawia przyciski nawigacyjne
            vm.NaviagtionButtonsEnabled = true;
            vm.IsLogoutEnabled = true;
            ProgressBarVisibility = Visibility.Collapsed;

            // The feedback message is shown whether or not creation succeeded.
            _dialogService.ShowMessage(result.Item1.MessageToUser);

            if (result.Item1.IsSuccess)
            {
                LastDocumentInfo = result.Item2;

                AfterCreateDocument?.Invoke(LastDocumentInfo);
              
            }
                

            // Whatever the outcome, the order's produced quantity and the line's accepted total
            // are refreshed, and the typed quantity is cleared, which also resets the parsed
            // quantity to 0.
            _orderService.GetQtyProduced(OrderRepository.SelectedOrder);
            GetSelectedTrashDetails();

            IncomeQuantitySelected = string.Empty;
        }

        /// <summary>
        /// Lets the operator choose a trash line from a selection view and then returns to the
        /// InventoryTrash view.
        /// </summary>
        private async Task ChangeTrash()
        {
            try
            {
                if (Trashes == null)
                {
                    _dialogService.ShowMessage(LanguageManager.CommonManager.NoWasteFound ?? "");
                    return;
                }

                if (Trashes.Count == 0)
                {
                    _dialogService.ShowMessage(LanguageManager.CommonManager.TheOrderHasNoDefinedWaste ?? "");
                    return;
                }

                List<SelectionItem> selectionItems = new List<SelectionItem>();
                foreach (TrashItem trash in Trashes)
                {
                    // Each entry shows code, name, planned quantity and accepted quantity; the
                    // entry whose Id matches the current selection is marked as selected.
                    SelectionItem item = new SelectionItem(String.Format("{0}: {1}\n{2}: {3}\n{4}: {5}\n{6}: {7}", LanguageManager.CommonManager.Code, trash.Product.ItemCode, LanguageManager.CommonManager.Name, trash.Product.ItemName, LanguageManager.CommonManager.PlannedQuantityToProduce, trash.QTYPlanned, LanguageManager.CommonManager.QuantityAccepted, trash.TrashIncomeQuantity), trash, SelectedTrash != null ? trash.Id == SelectedTrash.Id : false);
                    selectionItems.Add(item);
                }


                TrashItem selectedTrsh = await _navigationService.ShowSelectionView<TrashItem>(
                    new SelectionParam(x => _views.InventoryTrash) { ItemSource = selectionItems }, true, true);

                // A null result leaves the current selection unchanged.
                if (selectedTrsh != null)
                {
                    SelectedTrash = selectedTrsh;
                    GetSelectedTrashDetails();
                }

                // Navigation back to the InventoryTrash view happens whether or not a line was
                // chosen.
                _navigationService.SetViewCommand.Execute(_views.InventoryTrash);
            }
            catch (Exception)
            {
                _dialogService.ShowMessage(LanguageManager.CommonManager.ThereWasAProblemInPickingUpTheWaste ?? "");
            }
        }

        /// <summary>
        /// Loads the site code and the accepted quantity of SelectedTrash. It writes the total both
        /// to TrashIncomeQuantity and back onto the line, so the selection list shows the current
        /// value; any failure, including no selection, only shows a message.
        /// </summary>
        private void GetSelectedTrashDetails()
        {
            try
            {
                //---Ilość przyjęta
                ObservableCollection<InventoryDocumentDTO> trashDoc = _bomService.GetTrashDocuments(SelectedTrash);
                InventoryCode = _inventoryService.GetErpSiteCodeById(SelectedTrash.DestSiteId);
                // Null QTY values are ignored by the nullable sum, so the documents alone decide
                // the total.
                TrashIncomeQuantity = trashDoc.Sum(d => d.QTY) ?? 0.0m;
                SelectedTrash.TrashIncomeQuantity = TrashIncomeQuantity;
            }
            catch (Exception)
            {
                _dialogService.ShowMessage(LanguageManager.CommonManager.ThereWasAProblemGettingTheDetailsOfTheSelectedWaste ?? "");
            }
        }

        #region FIELDS

        /// <summary>
        /// Holds the document info from the last successful creation; it is an empty list after a
        /// failed or cancelled attempt.
        /// </summary>
        public List<object> LastDocumentInfo { get; set; }
        
        /// <summary>
        /// Wybrany odpad
        /// </summary>
        private TrashItem _selectedTrash;

        public TrashItem SelectedTrash
        {
            get => _selectedTrash;
            set
            {
                _selectedTrash = value;
                // Assigning null keeps the previously shown unit of measure; Loaded clears it
                // separately.
                if (value != null)
                {
                    IncomeQuantityUoM = SelectedTrash.ItemUoM;
                }
                OnPropertyChanged(nameof(SelectedTrash));
            }
        }
         
        /// <summary>
        /// Kolekcja odpadów
        /// </summary>
        private List<TrashItem> _trashes;

        /// <summary>
        /// A null value means loading failed or the order has no waste, and ChangeTrash shows the
        /// matching message.
        /// </summary>
        public List<TrashItem> Trashes
        {
            get => _trashes;
            set
            {
                _trashes = value;
                OnPropertyChanged(nameof(Trashes));
            }
        }

        /// <summary>
        /// Ilość przyjęta
        /// </summary>
        private decimal _trashIncomeQuantity;

        /// <summary>
        /// Accepted quantity of the selected line, set only by GetSelectedTrashDetails.
        /// </summary>
        public decimal TrashIncomeQuantity
        {
            get => _trashIncomeQuantity;
            set
            {
                _trashIncomeQuantity = value;
                OnPropertyChanged(nameof(TrashIncomeQuantity));
            }
        }

        /// <summary>
        /// Kod magazynu
        /// </summary>
        private string _inventoryCode;

        /// <summary>
        /// Set from the destination site of the selected line, and cleared when a new order is
        /// loaded.
        /// </summary>
        public string InventoryCode
        {
            get => _inventoryCode;
            set
            {
                _inventoryCode = value;
                OnPropertyChanged(nameof(InventoryCode));
            }
        }


        /// <summary>
        /// Wyświetla pasek postępu
        /// </summary>
        private Visibility _progressBarVisibility;

        /// <summary>
        /// Shown only while a document is being created.
        /// </summary>
        public Visibility ProgressBarVisibility
        {
            get => _progressBarVisibility;
            set
            {
                _progressBarVisibility = value;
                OnPropertyChanged(nameof(ProgressBarVisibility));
            }
        }

        /// <summary>
        /// Tekst wyświetlany pod paskiem postępu
        /// </summary>
        private string _progressBarText;

        public string ProgressBarText
        {
            get => _progressBarText;
            set
            {
                _progressBarText = value;
                OnPropertyChanged(nameof(ProgressBarText));
            }
        }

        /// <summary>
        /// Ilość do przyjęcia
        /// </summary>
        private decimal _incomeQuantity;

        /// <summary>
        /// Miara odmierzania
        /// </summary>
        private string _incomeQuantityUoM;

        public string IncomeQuantityUoM
        {
            get => _incomeQuantityUoM;
            set
            {
                _incomeQuantityUoM = value;
                OnPropertyChanged(nameof(IncomeQuantityUoM));
            }
        }

        /// <summary>
        /// Ilość do przyjęcia
        /// </summary>
        private string _incomeQuantitySelected;
        /// <summary>
        /// Typed quantity as text; it is normalised and parsed on every assignment, so the text and
        /// the parsed decimal stay in step.
        /// </summary>
        public string IncomeQuantitySelected
        {
            get => _incomeQuantitySelected;
            set
            {
                // Whitespace is removed and dots become commas before parsing with the current
                // culture. With a comma decimal separator, "1 234.5" becomes "1234,5" and parses
                // to 1234.5, while text that does not parse sets the quantity to 0.
                value = Regex.Replace(value, @"\s+", "");
                value = value.Replace('.', ',');
                _incomeQuantitySelected = value;
                if (Decimal.TryParse(_incomeQuantitySelected, out var qty))
                {
                    _incomeQuantity = qty;
                }
                else
                {
                    _incomeQuantity = 0;
                }

                OnPropertyChanged(nameof(IncomeQuantitySelected));
            }
        }
        /// <summary>
        /// Supplies the localised texts used in messages, progress text and selection entries.
        /// </summary>
        public ILanguageManager LanguageManager { get; }
        /// <summary>
        /// Exposed for the view, presumably for quantity entry; it is not used within this class.
        /// </summary>
        public INumericKeyboardServices NumericKeyboardServices { get; }

        #endregion
    }
}
