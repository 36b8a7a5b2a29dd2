/*
 * Drives a screen for correcting stock already issued against the BOM of the order selected in
 * OrderRepository. Loading picks a view manager from the resolution setting and calls RefreshView.
 * RefreshView reloads the order's BOM lines and issue documents, keeps only lines that have a
 * non-correction issue document, and lists those with collected stock through the paged ViewList.
 * The user selects a line, may switch the list to that line's stock states or mark a delivery, and
 * sets QtyToCorrection with the buttons, the numeric keyboard or FillQuantities. MakeInventoryDoc
 * sends BomItems and the documents fetched by the last refresh to the BOM service, then runs
 * Unloaded and Loaded to rebuild the screen from the repository.
 */
using Sage.PL.Reports.Common.AsyncCommand;
using Sage.PL.Reports.Common.ExceptionHandling;
using Sage.PL.Reports.Common.ExtensionMethods;
using Sage.PL.Reports.Common.Language.MainManager;
using Sage.PL.Reports.Common.PaginationBase;
using Sage.PL.Reports.Common.PaginationBase.Commands;
using Sage.PL.Reports.DialogBox;
using Sage.PL.Reports.DialogBox.Enum;
using Sage.PL.Reports.DialogBox.Interface;
using Sage.PL.Reports.Model;
using Sage.PL.Reports.Model.Bom;
using Sage.PL.Reports.Model.DTO;
using Sage.PL.Reports.Model.Utils;
using Sage.PL.Reports.Services.Interfaces;
using Sage.PL.Reports.Services.Interfaces.Api.ModuleLoaders;
using Sage.PL.Reports.Services.Interfaces.Api.Navigator;
using Sage.PL.Reports.Services.Interfaces.Bom;
using Sage.PL.Reports.Services.Interfaces.Inventory;
using Sage.PL.Reports.Services.Interfaces.Keyboards;
using Sage.PL.Reports.Services.Interfaces.Orders;
using Sage.PL.Reports.Services.Interfaces.Settings;
using Sage.PL.Reports.Services.Interfaces.User;
using Sage.PL.Reports.Services.Interfaces.ViewModels;
using Sage.PL.Reports.Services.Interfaces.Views;
using Sage.PL.Reports.Services.Services.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace Sage.PL.Reports.App.ViewModel.Bom
{
    /// <summary>
    /// Paged view model whose ViewList holds either BOM lines or the stock states of the selected
    /// line; ViewState records which of the two is shown.
    /// </summary>
    public class IssueCorrectionViewModel : PageViewModelBase, Sage.PL.Reports.Common.IViewModel
    {
        private readonly INumericKeyboardServices _numericKeyboardServices;

        private readonly IUserRepository _userRepository;
        private readonly IDialogService _dialogSerivce;
        private readonly IPmfViewRegistry _pmfViewRegistry;
        private readonly IServiceLoader _serviceLoader;

        /// <summary>
        /// Tells InventoryStateButtonPressedAsync which list ViewList currently holds; Loaded
        /// writes the field directly, so no change notification is raised on load.
        /// </summary>
        private InventoryIssueViewState _viewState;
        private IViewManager _viewManger;
        private Reports.Model.Bom.BomItem _selectedItem;

        /// <summary>
        /// Lines of the selected order that have at least one non-correction issue document;
        /// rebuilt by RefreshView and replaced by an empty collection in Unloaded.
        /// </summary>
        private ObservableCollection<Reports.Model.Bom.BomItem> _bomItems = new ObservableCollection<Reports.Model.Bom.BomItem>();
        private Visibility _progressBarVisibility;
        private string _progressBarText;
        private PresentationBomItem _modePresentation;
        public ILanguageManager LanguageManager { get; }
        public ISettingsService SettingsService { get; }
        public IBomService BomService { get; }
        public IBomRepository BomRepository { get; }
        public IOrderRepository OrderRepository { get; }
        public IKeyboardServices KeyboardServices { get; }
        public ICommand LoadedCommand { get; set; }
        public ICommand UnloadedCommand { get; set; }
        public ICommand MakeInventoryDocCommand { get; set; }
        public System.Windows.Input.ICommand ShowNumericKeyBoardCommand { get; private set; }
        public ICommand FillQuantitiesCommand { get; set; }
        public ICommand RefreshCommand { get; set; }
        public ICommand InventoryButtonCommand { get; set; }
        public ICommand SelectInventoryCommand { get; set; }
        public ICommand SelectBomItemCommand { get; set; }
        public ICommand AddQtyCommand { get; set; }
        public ICommand MinusQtyCommand { get; set; }
        public ICommand SelectDeliveryCommand { get; set; }



        public InventoryIssueViewState ViewState { get => _viewState; set { _viewState = value; OnPropertyChanged("ViewState"); } }
        public ObservableCollection<Reports.Model.Bom.BomItem> BomItems { get => _bomItems; set { _bomItems = value; OnPropertyChanged("BomItems"); } }

        public IViewManager ViewManger { get => _viewManger; set { _viewManger = value; OnPropertyChanged("ViewManger"); } }

        private Visibility _visbilityKeyboardButton;
        public Reports.Model.Bom.BomItem SelectedItem { get => _selectedItem; set { _selectedItem = value; OnPropertyChanged("SelectedItem"); } }

        public Visibility ProgressBarVisibility { get => _progressBarVisibility; set { _progressBarVisibility = value; OnPropertyChanged("ProgressBarVisibility"); } }
        public string ProgressBarText { get => _progressBarText; set { _progressBarText = value; OnPropertyChanged("ProgressBarText"); } }
        public PresentationBomItem ModePresentation { get => _modePresentation; set { _modePresentation = value; OnPropertyChanged("ModePresentation"); } }
        public Visibility VisbilityKeyboardButton { get => _visbilityKeyboardButton; set { _visbilityKeyboardButton = value; OnPropertyChanged("VisbilityKeyboardButton"); } }

        private int _lastActviePage;
        /// <summary>
        /// Issue documents of the selected order as read by RefreshView; correction and
        /// non-correction entries are both kept and passed unchanged to MakeInventoryDoc.
        /// </summary>
        private ObservableCollection<InventoryDocumentDTO> _documentsToCorrection;
        public IssueCorrectionViewModel(
            INumericKeyboardServices numericKeyboardServices,

            ILanguageManager languageManager,
            ISettingsService settingsService,
            IBomService bomService,
            IBomRepository bomRepository,
            IOrderRepository orderRepository,
            IKeyboardServices keyboardServices,
            IInventoryService inventoryService,
            IUserRepository userRepository,
            IDialogService dialogService,
            IPmfViewRegistry pmfViewRegistry,
            IServiceLoader serviceLoader)
        {
            _numericKeyboardServices = numericKeyboardServices;
            LanguageManager = languageManager;
            SettingsService = settingsService;
            BomService = bomService;
            BomRepository = bomRepository;
            OrderRepository = orderRepository;
            KeyboardServices = keyboardServices;
            _userRepository = userRepository;
            _dialogSerivce = dialogService;
            _pmfViewRegistry = pmfViewRegistry;
            _serviceLoader = serviceLoader;
            LoadedCommand = new AwaitableCommand(Loaded);
            UnloadedCommand = new AwaitableCommand(Unloaded);
            NextPageCommand = new NextPageCommand(this);
            PreviousPageCommand = new PreviousPageCommand(this);
            MakeInventoryDocCommand = new AwaitableCommand(MakeInventoryDoc);
            SelectBomItemCommand = new AwaitableCommand(SelectBomItem);
            // The button only flips the keyboard service's visibility; the line the keyboard edits
            // is chosen in SelectBomItem.
            ShowNumericKeyBoardCommand = new AwaitableCommand(numericKeyboardServices.ReverseVisibility);
            FillQuantitiesCommand = new AwaitableCommand(FillQuantities);
            RefreshCommand = new AwaitableCommand(RefreshView);
            InventoryButtonCommand = new AwaitableCommand(InventoryStateButtonPressedAsync);
            SelectInventoryCommand = new AwaitableCommand(SelectInventory);
            AddQtyCommand = new AwaitableCommand(AddQty);
            MinusQtyCommand = new AwaitableCommand(MinusQty);
            // As on the issue screen, one delivery of the selected line is marked at a time.
            SelectDeliveryCommand = new AwaitableCommand(x =>
            {
                // An argument other than a Delivery, or no selected line with deliveries, leaves
                // all marks as they are.
                if (x is Model.ErpObjects.Delivery delivery && SelectedItem?.Deliveries != null)
                {
                    foreach (var selectedItemDelivery in SelectedItem.Deliveries)
                    {
                        selectedItemDelivery.IsSelected = false;
                    }

                    delivery.IsSelected = true;
                }

                return Task.CompletedTask;
            });
            // Starts with an empty source so ViewList has one before RefreshView replaces it.
            ViewList = new System.Windows.Data.CollectionViewSource()
            {
                Source = new ObservableCollection<Reports.Model.Bom.BomItem>()
            };
            AfterCreateDocument = default;
            BeforeLoaded = default;
            AfterLoaded = default;
        }
        /// <summary>
        /// Holds the second item of the service result after a successful document; reset to an
        /// empty list at the start of every MakeInventoryDoc call, so a cancel or failure leaves it
        /// empty.
        /// </summary>
        public List<object> LastDocumentInfo { get; set; }

        /// <summary>
        /// Optional hooks that start unset: BeforeLoaded and AfterLoaded receive this view model,
        /// AfterCreateDocument receives LastDocumentInfo.
        /// </summary>
        public IssueViewDelegate AfterCreateDocument { get; set; }
        public IssueViewDelegate BeforeLoaded { get; set; }
        public IssueViewDelegate AfterLoaded { get; set; }
        /// <summary>
        /// Runs when the screen loads and again after each created document; the view manager must
        /// be set before RefreshView, which reads ViewManger.ItemsPerPage.
        /// </summary>
        private Task Loaded()
        {
            BeforeLoaded?.Invoke(this);
            ProgressBarVisibility = Visibility.Collapsed;
            // The on-screen keyboard button is hidden when the external keyboard setting is on.
            VisbilityKeyboardButton = SettingsService.GetSettingWorkWithExternalKeyboard() ? Visibility.Collapsed : Visibility.Visible;
            try
            {
                try
                {
                    // A resolution other than the two listed leaves ViewManger as it was; an
                    // exception while reading the setting or building the manager falls back to
                    // 4:3.
                    switch (SettingsService.GetSettingResolution())
                    {
                        case Resolution.Ratio16_9:
                            ViewManger = new ViewManger16x9();
                            break;
                        case Resolution.Ratio4_3:
                            ViewManger = new ViewManager4x3();
                            break;
                    }
                }
                catch (Exception)
                {
                    ViewManger = new ViewManager4x3();
                }
                ModePresentation = SettingsService.GetSettingPresentationBomItem();


                // Every load starts on the BOM list, whatever view state was active before.
                _viewState = InventoryIssueViewState.BOM;
                RefreshView();

                PreviousPageEnabled = false;
                CurrentPage = 1;
                ItemPerPage = ViewManger.ItemsPerPage;
                // Counts lines whose preselected stock state has collected quantity; since
                // RefreshView preselects the first state with QtyCollected > 0, this equals its
                // count of lines with any collected stock.
                TotalPages = CalculateTotalPages(BomItems.Where(c => c.SelectedInventory?.QtyCollected > 0).Count());
                NextPageCommand.CanExecute(null);
                KeyboardServices.CloseKeyboard(null);
                AfterLoaded?.Invoke(this);
            }
            catch (Exception)
            {
                // Any exception in the loading steps ends here with a fixed message and skips
                // AfterLoaded.
                _dialogSerivce.ShowMessage("Błąd podczas ładowania okna");
            }
            return Task.CompletedTask;
        }


        /// <summary>
        /// Czyszczenie stanu okna
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        private Task Unloaded(object arg)
        {
            // Setting null before the new empty collection raises two BomItems change
            // notifications.
            BomItems = null;
            // Closing the numeric keyboard is started but not awaited.
            _numericKeyboardServices.Close().ConfigureAwait(false);
            BomItems = new ObservableCollection<Reports.Model.Bom.BomItem>();
            SelectedItem = null;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Odświeżenie okna
        /// </summary>
        /// <returns></returns>
        private Task RefreshView()
        {
            try
            {
                // Without a selected order nothing is reloaded and the list keeps its previous
                // content.
                if (OrderRepository.SelectedOrder == null)
                    return Task.CompletedTask;

                // BOM lines are reread on every refresh and stored on the selected order, which
                // SelectBomItem later walks to clear selection marks.
                OrderRepository.SelectedOrder.BomItems = BomRepository.GetBomItems(OrderRepository.SelectedOrder.ID);
                _documentsToCorrection = BomRepository.GetIssueDocummentsForOrderAsync(OrderRepository.SelectedOrder);
                var itemsId = _documentsToCorrection.Where(c => c.IsCorrection == false).Select(inventoryDocumentDto => inventoryDocumentDto.BomLineID).Distinct().ToList();

                // Preselects each line's first state with collected quantity; lines without such a
                // state keep their current SelectedInventory.
                foreach (var item in OrderRepository.SelectedOrder.BomItems.Where(c => c.InventoryStates.Any(z => z.QtyCollected > 0)).ToList())
                {
                    item.SelectedInventory = item.InventoryStates.FirstOrDefault(x => x.QtyCollected > 0);
                }
                // When no issue document qualifies, the list is emptied and TotalPages is left
                // unchanged.
                if (itemsId.Count() != 0)
                {
                    this.BomItems = OrderRepository.SelectedOrder.BomItems.Where(bomItem => itemsId.Contains(bomItem.Id)).ToObservableCollection();
                    // Lines without collected stock stay in BomItems, so MakeInventoryDoc and
                    // FillQuantities still see them, but they are not listed.
                    ViewList.Source = BomItems.Where(c => c.InventoryStates.Any(z => z.QtyCollected > 0)).ToList();
                    CurrentPage = 1;
                    ItemPerPage = ViewManger.ItemsPerPage;
                    TotalPages = CalculateTotalPages(BomItems.Where(c => c.InventoryStates.Any(z => z.QtyCollected > 0)).Count());
                }
                else
                {
                    ViewList.Source = new ObservableCollection<Reports.Model.Bom.BomItem>();
                    CurrentPage = 1;
                    ItemPerPage = ViewManger.ItemsPerPage;
                }


                SelectedItem = null;
                ViewList.Filter += view_Filter;
            }
            catch (Exception e)
            {
                // Errors go to the shared ExceptionHandler rather than a dialog, and the method
                // still returns normally.
                ExceptionHandler.Handle(e);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Creates the correction document on a worker thread; nothing happens when BomItems is
        /// null or the user answers No.
        /// </summary>
        private async Task MakeInventoryDoc(object arg)
        {
            LastDocumentInfo = new List<object>();

            if (BomItems != null)
            {
                if (_dialogSerivce.ShowDialog(new DialogParams() { DialogButtons = DialogButtons.YesNo, Text = LanguageManager.CommonManager.WantToCreateDocument }) == DialogResult.No)
                    return;

                ProgressBarText = LanguageManager.CommonManager.TheDocumentIsBeingIssued ?? "";
                ProgressBarVisibility = Visibility.Visible;

                // Shell navigation and logout are turned off while the service runs and until the
                // result message has been shown.
                var appVM = _serviceLoader.ResolveType<IShellViewModel>();
                appVM.NaviagtionButtonsEnabled = false;
                appVM.IsLogoutEnabled = false;

                // Sends every line in BomItems, the SD_WY document kind and the issue documents
                // from the last refresh; the result is cast to a tuple of feedback and document
                // info.
                Tuple<FeedbackMessage, List<object>> feedback = await Task.Run(() => (Tuple<FeedbackMessage, List<object>>)BomService.MakeInventoryDocument(new MakeInventoryDocumentParam(BomItems, StockDocKind.SD_WY, _documentsToCorrection)));
                ProgressBarVisibility = Visibility.Collapsed;

                // Only success stores the document info and fires AfterCreateDocument; the service
                // message is shown either way.
                if (feedback.Item1.IsSuccess)
                {
                    LastDocumentInfo = feedback.Item2;
                    AfterCreateDocument?.Invoke(LastDocumentInfo);
                }

                _dialogSerivce.ShowMessage(feedback.Item1.MessageToUser);
                appVM.NaviagtionButtonsEnabled = true;
                appVM.IsLogoutEnabled = true;
                // Unloaded then Loaded clears the selection and rereads lines and issue documents
                // from the repository.
                await Unloaded(null);
                await Loaded();
            }
        }
        /// <summary>
        /// Switches ViewList between the BOM lines and the selected line's stock states, after
        /// checking the IssueInventoryChange permission.
        /// </summary>
        private Task InventoryStateButtonPressedAsync(object arg)
        {
            if (!_userRepository.IsPermitted<bool>(permission => permission.IssueInventoryChange))
            {
                _dialogSerivce.ShowMessage(LanguageManager.CommonManager.NoPermission ?? "");
                return Task.CompletedTask;
            }

            // Returning to the BOM list shows lines with any collected stock again, starting from
            // page 1.
            if (ViewState == InventoryIssueViewState.Inventory)
            {
                ViewList.Source = BomItems.Where(c => c.InventoryStates.Any(z => z.QtyCollected > 0)).ToList();


                CurrentPage = 1;
                ItemPerPage = ViewManger.ItemsPerPage;
                TotalPages = CalculateTotalPages(BomItems.Where(c => c.InventoryStates.Any(z => z.QtyCollected > 0)).Count());
                ViewState = InventoryIssueViewState.BOM;

                // Clears stock-state marks so the next opening of the list starts unmarked.
                if (SelectedItem != null)
                {
                    foreach (var inv in SelectedItem.InventoryStates.Where(x => x.IsSelected))
                    {
                        inv.IsSelected = false;
                    }
                }
            }
            else if (ViewState != InventoryIssueViewState.Inventory && SelectedItem != null)
            {
                // Example: a line with states of collected quantity 4, 0 and 2 lists two states.
                TotalPages = CalculateTotalPages(SelectedItem.InventoryStates.Count(x => x.QtyCollected > 0));
                ViewList.Source = SelectedItem.InventoryStates.Where(x => x.QtyCollected > 0).ToList();
                _lastActviePage = CurrentPage;
                ViewList.Filter += view_Filter;
                CurrentPage = 1;
                ItemPerPage = ViewManger.ItemsPerPage;
                ViewState = InventoryIssueViewState.Inventory;
                foreach (var inv in SelectedItem.InventoryStates.Where(x => x.IsSelected))
                {
                    inv.IsSelected = false;
                }
            }


            NextPageCommand.CanExecute(null);
            PreviousPageCommand.CanExecute(null);
            return Task.CompletedTask;
        }
        /// <summary>
        /// Applies a stock state chosen from the inventory list to the selected line.
        /// </summary>
        private Task SelectInventory(object arg)
        {
            if (SelectedItem != null)
            {
                if (arg is Model.InventoryState.InventoryState state)
                {
                    // Choosing a different stock location resets the release and correction
                    // quantities to zero; choosing the same one keeps them.
                    if (state.InventoryID != SelectedItem.SelectedInventory.InventoryID)
                    {
                        SelectedItem.QuantityToRelease = 0;
                        SelectedItem.QtyToCorrection = 0;
                    }
                    BomRepository.SetInventory(SelectedItem, state);
                    // Deliveries for the chosen inventory are then loaded into the line.
                    BomRepository.GetDeliveries(SelectedItem, state.InventoryID);
                    // The view is normally Inventory here, so this switches back to the BOM list;
                    // the call repeats the permission check and is not awaited.
                    InventoryStateButtonPressedAsync(null).ConfigureAwait(false);
                }
            }
            return Task.CompletedTask;
        }
        /// <summary>
        /// Auto uzupełnianie pozycji
        /// </summary>
        /// <returns></returns>
        private Task FillQuantities()
        {
            // Example: a line whose selected state has QtyCollected 12 gets QtyToCorrection 12, a
            // line without a selected state gets 0; this covers every line in BomItems, including
            // unlisted ones.
            if (BomItems != null)
                foreach (Model.Bom.BomItem item in BomItems)
                    item.QtyToCorrection = item.SelectedInventory?.QtyCollected ?? 0;
            return Task.CompletedTask;
        }
        /// <summary>
        /// Zaznaczenie linijki na BOM'ie 
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private Task SelectBomItem(object param)
        {
            try
            {
                if (param is Reports.Model.Bom.BomItem item)
                {

                    // Clears marks on all of the order's BOM lines, not only the listed ones.
                    foreach (var bomItem in OrderRepository.SelectedOrder.BomItems.Where(x => x.IsSelected))
                    {
                        bomItem.IsSelected = false;
                    }

                    SelectedItem = item;
                    SelectedItem.IsSelected = true;
                    if (SelectedItem.InventoryStates != null)
                    {
                        // Example: states with 3, 0 and 5 collected give 2.
                        SelectedItem.InventoryStatesGreaterThenZero = SelectedItem.InventoryStates.Where(x => x.QtyCollected > 0).Count();
                    }
                    // An open numeric keyboard is pointed at the newly selected line; showing it
                    // is not awaited.
                    if (_numericKeyboardServices.IsNumericKeyboardOpen)
                    {
                        _numericKeyboardServices.Show(item).ConfigureAwait(false);
                    }
                }

                if (param == null)
                {
                    if (SelectedItem != null)
                        SelectedItem.IsSelected = false;
                    SelectedItem = null;
                }
            }
            catch (Exception)
            {
            }

            // Exceptions above are ignored, so the selection stays as far as it got.
            return Task.CompletedTask;
        }
        /// <summary>
        /// Arguments that are not a BomItem are ignored.
        /// </summary>
        private Task MinusQty(object arg)
        {
            if (arg is Model.Bom.BomItem item)
                item.QtyToCorrection--;
            return Task.CompletedTask;
        }
        /// <summary>
        /// Arguments that are not a BomItem are ignored.
        /// </summary>
        private Task AddQty(object arg)
        {
            if (arg is Model.Bom.BomItem item)
                item.QtyToCorrection++;
            return Task.CompletedTask;
        }
    }
}
