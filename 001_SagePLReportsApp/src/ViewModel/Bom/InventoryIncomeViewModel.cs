/*
 * Drives a screen for receiving the finished product of the currently selected production order
 * into stock. Loaded and Unloaded reset the form, pick a layout manager from the resolution
 * setting and, when permitted, put a button bound to FinishOrderCommand on the top bar.
 * MakeIncomeInventoryDocument runs a chain of checks and confirmations, creates the receipt
 * document on a background task with shell navigation disabled, then may print product labels and
 * reloads the screen. IncomeQuantitySelected and IncomeQuantity are two text views of one decimal,
 * linked by a unit-of-measure factor. ChangeSite sets the order's site, and FinishOrder closes the
 * order.
 */
using Sage.PL.Reports.App.Utils;
using Sage.PL.Reports.Common;
using Sage.PL.Reports.Common.AsyncCommand;
using Sage.PL.Reports.Common.Language.MainManager;
using Sage.PL.Reports.DialogBox;
using Sage.PL.Reports.DialogBox.Enum;
using Sage.PL.Reports.DialogBox.Interface;
using Sage.PL.Reports.Model;
using Sage.PL.Reports.Model.ErpObjects;
using Sage.PL.Reports.Model.Order;
using Sage.PL.Reports.Model.ProductionSettings;
using Sage.PL.Reports.Model.Settings;
using Sage.PL.Reports.Model.Template;
using Sage.PL.Reports.Model.User;
using Sage.PL.Reports.Model.Utils;
using Sage.PL.Reports.Model.Utils.Enum;
using Sage.PL.Reports.Model.WorkerPermissions;
using Sage.PL.Manufacturing.Module;
using Sage.PL.Reports.Services.Interfaces;
using Sage.PL.Reports.Services.Interfaces.Api.ModuleLoaders;
using Sage.PL.Reports.Services.Interfaces.Api.Navigator;
using Sage.PL.Reports.Services.Interfaces.Bom;
using Sage.PL.Reports.Services.Interfaces.Database;
using Sage.PL.Reports.Services.Interfaces.Inventory;
using Sage.PL.Reports.Services.Interfaces.Keyboards;
using Sage.PL.Reports.Services.Interfaces.Navigation;
using Sage.PL.Reports.Services.Interfaces.Orders;
using Sage.PL.Reports.Services.Interfaces.Printing;
using Sage.PL.Reports.Services.Interfaces.Settings;
using Sage.PL.Reports.Services.Interfaces.User;
using Sage.PL.Reports.Services.Interfaces.ViewModels;
using Sage.PL.Reports.Services.Interfaces.Views;
using Sage.PL.Reports.Services.Services.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Editors.Helpers;

namespace Sage.PL.Reports.App.ViewModel.Bom
{
    /// <summary>
    /// Almost every method reads OrderRepository.SelectedOrder without a null test, so the screen
    /// expects an order to be selected; FinishOrder is the only method that tests it for null.
    /// </summary>
    public class InventoryIncomeViewModel : NotifyPropertyChanged, IViewModel, IInventoryIncomeViewModel
    {
        public IOrderRepository OrderRepository { get; }

        private readonly IUserRepository _userRepository;
        private readonly IDocumentService _documentService;
        private readonly IDatabaseRepository _databaseRepository;
        private readonly INavigationService _navigationService;
        private readonly IDialogService _dialogService;
        private readonly IViews _views;
        private readonly IInventoryService _inventoryService;
        /// <summary>
        /// Loaded fills ExtraButtonOnTopBar on this registry, and a successful FinishOrder sets it
        /// back to null.
        /// </summary>
        public IPmfViewRegistry _pmfViewRegistry { get; }
        private readonly IOrderService _orderService;




        private readonly IServiceLoader _serviceLoader;
        /// <summary>
        /// Backing field for InventoryIssueViewState; Loaded resets it to List on every load.
        /// </summary>
        private InventoryIssueViewState _inventoryIssueViewState;
        private IViewManager _viewManger;


        public IBomService BomService { get; }
        public ILanguageManager LanguageManager { get; }
        public INumericKeyboardServices NumericKeyboardServices { get; }
        public ISettingsService SettingsService { get; }
        public IProductLabelPrintingService ProductLabelPrintingService { get; }

        /// <summary>
        /// Stores the dependencies, wraps the handlers in AwaitableCommand instances and sets the
        /// three hooks to null, so none of them runs until a caller assigns it.
        /// </summary>
        public InventoryIncomeViewModel(IOrderRepository orderRepository, IBomService bomService,
            ILanguageManager languageManager, IDatabaseRepository databaseRepository,
            INumericKeyboardServices numericKeyboardServices,
            INavigationService navigationService, IDialogService dialogService,
            IViews views, IInventoryService inventoryService, IPmfViewRegistry pmfViewRegistry, IOrderService orderService, IUserRepository userRepository, ISettingsService settingsService, IDocumentService documentService, IProductLabelPrintingService productLabelPrintingService, IServiceLoader serviceLoader)
        {
            _databaseRepository = databaseRepository;
            _navigationService = navigationService;
            _dialogService = dialogService;
            _views = views;
            _inventoryService = inventoryService;
            _pmfViewRegistry = pmfViewRegistry;
            _orderService = orderService;
            _userRepository = userRepository;
            _documentService = documentService;
            ProductLabelPrintingService = productLabelPrintingService;
            _serviceLoader = serviceLoader;
            NumericKeyboardServices = numericKeyboardServices;
            SettingsService = settingsService;

            BomService = bomService;
            LanguageManager = languageManager;
            OrderRepository = orderRepository;
            // FinishOrderCommand has no setter, so the instance created here is the one that
            // Loaded places on the top-bar button.
            LoadedCommand = new AwaitableCommand(Loaded, false);
            UnloadedCommand = new AwaitableCommand(Unloaded, false);
            MakeInventoryDocCommand = new AwaitableCommand(MakeIncomeInventoryDocument, false);
            SelectionViewCommand = new AwaitableCommand(ChangeSite, false);
            FinishOrderCommand = new AwaitableCommand(FinishOrder, false);


            AfterCreateDocument = null;
            BeforeLoaded =  null;
            AfterLoaded = null;
        }


        public ICommand LoadedCommand { get; set; }
        public ICommand UnloadedCommand { get; set; }
        public ICommand FinishOrderCommand { get; }
        public ICommand MakeInventoryDocCommand { get; set; }
        public ICommand SelectionViewCommand { get; set; }

        /// <summary>
        /// BeforeLoaded runs outside Loaded's try block, so an exception from it leaves the method;
        /// an exception from AfterLoaded is caught and shown as a load error. AfterCreateDocument
        /// receives the created objects rather than the view model.
        /// </summary>
        public IncomeViewDelegate AfterCreateDocument { get; set; }
        public IncomeViewDelegate BeforeLoaded { get; set; }
        public IncomeViewDelegate AfterLoaded { get; set; }

        /// <summary>
        /// Runs synchronously and returns a completed task. MakeIncomeInventoryDocument also calls
        /// it after each receipt to reset the form.
        /// </summary>
        private Task Loaded()
        {
            if (BeforeLoaded != null)
                    BeforeLoaded(this);
            try
            {
                ProgressBarVisibility = Visibility.Collapsed;
                // The button is added only when the permission check passes; otherwise whatever
                // ExtraButtonOnTopBar already holds is left as it is.
                if (_userRepository.IsPermitted((permission) => permission.FinishOrder, false))
                {
                    _pmfViewRegistry.ExtraButtonOnTopBar = new ButtonDescription
                    {
                        Caption = "Zakończ zlecenie",
                        Visibility = Visibility.Visible,
                        Command = FinishOrderCommand,
                        VectorIconPath = "M18,8A2,2 0 0,1 20,10V20A2,2 0 0,1 18,22H6C4.89,22 4,21.1 4,20V10A2,2 0 0,1 6,8H15V6A3,3 0 0,0 12,3A3,3 0 0,0 9,6H7A5,5 0 0,1 12,1A5,5 0 0,1 17,6V8H18M12,17A2,2 0 0,0 14,15A2,2 0 0,0 12,13A2,2 0 0,0 10,15A2,2 0 0,0 12,17Z"
                    };
                }

                // The property is read and the value discarded, so only the getter's own effect
                // matters here.
                _ = (Application.Current.Resources["Locator"] as ViewModelLocator)?.Documentation;
                InventoryIssueViewState = InventoryIssueViewState.List;


                // If reading the resolution setting throws, the 4:3 manager is used. If the
                // setting returns any other value, ViewManger keeps its previous value, which is
                // null on the first load.
                try
                {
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


                // An empty string fails TryParse in both setters, so both texts become empty and
                // the numeric quantity becomes zero.
                IncomeQuantitySelected = string.Empty;
                IncomeQuantity = string.Empty;

                AfterLoaded?.Invoke(this);
            }
            catch (Exception)
            {
                _dialogService.ShowMessage("Błąd ładowania okna");
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Clears the attachment print command, closes the numeric keyboard and drops the last
        /// document, so a later label print cannot reuse it.
        /// </summary>
        private Task Unloaded()
        {
            ((Application.Current.Resources["Locator"] as ViewModelLocator)?.Documentation).SetPrintCommand(null, (c) => c.AttachmentPrinting);
           NumericKeyboardServices.CloseNumericKeyboardCommand.Execute(null);
            LastDocumentInfo = null;
            return Task.CompletedTask;

        }


        /// <summary>
        /// Each check below can end the method early. The numeric quantity sent to the document is
        /// _incomeQuantity, which is always in the order's base unit.
        /// </summary>
        private async Task MakeIncomeInventoryDocument(object arg)
        {
            LastDocumentInfo = null;
            if (!_userRepository.IsPermitted((c) => c.InventoryIncome, true))
            {
                return;
            }

            // QTYPlanned is read before and after GetQtyProduced refreshes the order. If it
            // changed, for example from 100 to 120, the worker must confirm, and Cancel stops the
            // receipt.
            var previousPlannedQuantity = OrderRepository.SelectedOrder.QTYPlanned;
            _orderService.GetQtyProduced(OrderRepository.SelectedOrder);
            var plannedQuantity = OrderRepository.SelectedOrder.QTYPlanned;

            if (previousPlannedQuantity != plannedQuantity)
            {
                var dialog = _dialogService.ShowDialog(new DialogParams {
                    DialogButtons = DialogButtons.OkCancel,
                    Text = $"Ilość wyprodukowana uległa zmienie z {previousPlannedQuantity} na {plannedQuantity}, Czy chcesz kontunouwać przyjęcie?"
                });

                if (dialog == DialogResult.Cancel)
                {
                    return;
                }
            }

            // The quantity check runs only when this production setting is "1". It sums QTY over
            // the approved inventory receipts of the selected order.
            if (SettingsService.GetProductionSetting(Defs.ParametersCompareIncomeQuantityWithPlannedQuantity).Value == "1")
            {
                if (OrderRepository.SelectedOrder.QTYPlanned != null)
                {
                    var context = _databaseRepository.GetDbContext();
                    var qtyProduced = OrderRepository.SelectedOrder.QtyProduced.GetValueOrDefault();
                    var qtyPlanned = OrderRepository.SelectedOrder.QTYPlanned.GetValueOrDefault();
                    var qty = context.InventoryDocuments.Where(c =>
                            c.OrderID == OrderRepository.SelectedOrder.ID &&
                            c.StockDocKind == StockDocKind.InventoryReceipt && c.Status == (int)InventoryDocumentStatus.Approved)
                        .Sum(c => c.QTY).GetValueOrDefault();
                    // Example: planned 100, produced 60 and approved receipts 40 gives 100 >= 100,
                    // so no further receipt is allowed.
                    if (qtyProduced + qty >= qtyPlanned)
                    {
                        _dialogService.ShowMessage(LanguageManager.CommonManager.TheAcceptedQuantityCannotBeGreaterThanThePlannedQuantity ?? "");
                        return;
                    }

                    // Also blocks when this receipt would push the total, with what was already
                    // received, past the plan. See CheckIncomeQuantity.
                    if (CheckIncomeQuantity(qtyPlanned, qtyProduced + qty, _incomeQuantity, out var remainedQuantity))
                    {
                        // Example: planned 100, produced 50, receipts 30 and this receipt 25 gives
                        // 100 - 105 = -5, so the receipt is blocked and the message shows 20 as
                        // the quantity left.
                        _dialogService.ShowMessage($"{LanguageManager.CommonManager.TheAcceptedQuantityCannotBeGreaterThanThePlannedQuantity}\n{LanguageManager.CommonManager.RemainedQuantity} {qtyPlanned-qtyProduced-qty}");
                        return;
                    }
                }
                else
                {
                    _dialogService.ShowMessage(LanguageManager.CommonManager.ProblemWithGettingThePlannedQuantity ?? "");
                    return;
                }
            }

            // _incomeQuantity was set by whichever quantity field the worker edited last, already
            // converted to the base unit.
            MakeInventoryDocumentParam param = new MakeInventoryDocumentParam(StockDocKind.InventoryReceipt, _incomeQuantity);



            var result = _dialogService.ShowDialog(new DialogParams
            {
                DialogButtons = DialogButtons.OkCancel,
                Text = LanguageManager.CommonManager.WantToCreateDocument
            });

            if (result == DialogResult.Cancel)
            {
                return;
            }

            ProgressBarText = LanguageManager.CommonManager.TheDocumentIsBeingIssued ?? "";
            ProgressBarVisibility = Visibility.Visible;

            // Navigation and logout are disabled only for the background call and are turned back
            // on once it returns.
            IShellViewModel shellViewModel = _serviceLoader.ResolveType<IShellViewModel>();
            shellViewModel.NaviagtionButtonsEnabled = false;
            shellViewModel.IsLogoutEnabled = false;
            // The service result is cast to a tuple. Item1's message is always shown to the user,
            // and Item2 carries the created objects.
            var feedback = await Task.Run(() => { return (Tuple<FeedbackMessage, List<object>>)BomService.MakeInventoryDocument(param); });
            shellViewModel.NaviagtionButtonsEnabled = true;
            shellViewModel.IsLogoutEnabled = true;
            ProgressBarVisibility = Visibility.Collapsed;
            _dialogService.ShowMessage(feedback.Item1.MessageToUser);

            // LastDocumentInfo must be assigned before QuickPrintProductLabel, because that method
            // reads the document from it.
            if (feedback.Item1.IsSuccess)
            {
                
                LastDocumentInfo = feedback.Item2;
                AfterCreateDocument?.Invoke(LastDocumentInfo);

                await QuickPrintProductLabel();
            }

            // The produced quantity is refreshed whether or not the document was created. Unloaded
            // then Loaded clear the last document and the entered quantities and return the view
            // state to List.
            _orderService.GetQtyProduced(OrderRepository.SelectedOrder);


            await Unloaded();
            await Loaded();
        }

        /// <summary>
        /// Needs the IncomeInventoryChange permission. It lets the worker choose a site for the
        /// order and always switches back to the InventoryIncome view afterwards.
        /// </summary>
        private async Task ChangeSite()
        {

            if (!_userRepository.IsPermitted((c) => c.IncomeInventoryChange, true))
            {
                return;
            }

            var sites = _inventoryService.GetSites();
            // Preselects the order's current site in the list shown to the worker, when it has one
            // and it is listed.
            var currentSite = sites.FirstOrDefault(c => c.Id == OrderRepository.SelectedOrder.SelectedSite?.Id);
            if (currentSite != null) currentSite.IsSelected = true;

            // Each entry shows the site's contractor code on one line and its description on the
            // next, and keeps the Site as its value.
            var items = new List<SelectionItem>();
            foreach (var item in sites)
            {
                var selectionItem = new SelectionItem(
                    LanguageManager.CommonManager.Code + ": " +
                    item.KH.Code + "\n" +
                    LanguageManager.CommonManager.Name + ": " +
                    item.Description, item, item.IsSelected);
                items.Add(selectionItem);
            }

            // The selection view is awaited on a background task and returns the chosen Site, or
            // null when none was chosen.
            var result = await Task.Run(() => _navigationService.ShowSelectionView<Site>(new SelectionParam((x) => _views.InventoryIncome)
            {
                ItemSource = items
            }, true, true));

            // A null result leaves the order's site unchanged; otherwise the selected flag of the
            // previous site is cleared before the new one is assigned.
            if (result != null)
            {
                if (OrderRepository.SelectedOrder.SelectedSite != null)
                    OrderRepository.SelectedOrder.SelectedSite.IsSelected = false;
                
                OrderRepository.SelectedOrder.SelectedSite = result;
                OrderRepository.SelectedOrder.SelectedSite.IsSelected = false;
            }
            _navigationService.SetViewCommand.Execute(_views.InventoryIncome);
        }

        /// <summary>
        /// Does nothing unless the settings ask to offer label printing. The dialog shows
        /// IncomeQuantity, the base-unit text. After a successful create, LastDocumentInfo is
        /// expected to start with the receipt as an InventoryDocument.
        /// </summary>
        public async Task QuickPrintProductLabel()
        {
            if (!SettingsService.GetSettingAskForProductLabelPrint())
            {
                return;
            }

            var result = _dialogService.ShowDialog(new DialogParams
            {
                Text = LanguageManager.CommonManager.DoYouWantToPrintLabelsForTheReceivedFinishedProduct
                   + "\n" + LanguageManager.CommonManager.Quantity 
                   + ": " + IncomeQuantity,
                TextAlignment = TextAlignment.Left,
                DialogButtons = DialogButtons.OkCancel
            });

            if (result == DialogResult.Ok)
            {


                if (LastDocumentInfo != null)
                {

                    var obj = LastDocumentInfo.FirstOrDefault();
                    if (obj != null)
                    {



                        InventoryDocument doc = obj as InventoryDocument;

                        // The document is fetched again by its stock document id, with 0 used when
                        // that id is null. Its serial-number type is then passed to the label
                        // printer.
                        var invDoc =ProductLabelPrintingService.GetInventoryDocumentByStockDockId(doc.StockDocumentID.GetValueOrDefault());

                        if (invDoc == null)
                        {
                            _dialogService.ShowMessage("Coś poszło nie tak :(");
                            return;
                        }
                        var numberType = invDoc.TypeSerialNumbers.Value;
                        await ProductLabelPrintingService.PrintLableForDocument(
                       doc, OrderRepository.SelectedOrder,   numberType);

                        // Returns to the income view after printing.
                        _navigationService.SelectedView = _views.InventoryIncome;
                    }
                }
            }
        }

        /// <summary>
        /// Checks run in a fixed order: permission, a selected order, a started order, the optional
        /// receipt-document check, and then confirmation. Any failed check shows a message or
        /// simply returns.
        /// </summary>
        private async Task FinishOrder(object arg)
        {

            if (!_userRepository.IsPermitted((permission) => permission.FinishOrder, true))
            {
                return;
            }

            if (OrderRepository.SelectedOrder == null)
            {
                _dialogService.ShowMessage(LanguageManager.CommonManager.NoOrderSelected ?? "");
                return;
            }

            if (OrderRepository.SelectedOrder.OrderStatus == OrderStatus.NotStarted)
            {
                _dialogService.ShowMessage(LanguageManager.CommonManager.AJobThatHasNotBeenStartedCannotBeCompleted ?? "");
                return;
            }
            var param = SettingsService.GetProductionSetting(Defs.ParametersCheckIncomDocExists);

            bool checkIncomDocExists = false;
            // A missing setting gives a null param and is treated the same as the check being
            // turned off.
            if (param?.Value == "1")
            {
                checkIncomDocExists = true;
            }
            if (checkIncomDocExists)
            {
                // A non-empty string is the reason the order cannot be finished, and it is shown
                // to the worker as it is.
                var result = _orderService.CheckIncomDocExists(OrderRepository.SelectedOrder.ID);
                if (!string.IsNullOrEmpty(result))
                {
                    _dialogService.ShowMessage(result);
                    return;
                }
            }

            var dialog = _dialogService.ShowDialog(new DialogParams
            {
                Text = LanguageManager.CommonManager.DoYouWantToFinishTheOrder ?? "",
                DialogButtons = DialogButtons.OkCancel
            });

            if (dialog != DialogResult.Ok)
            {
                return;
            }

            bool resultFinish = _orderService.FinishOrder(OrderRepository.SelectedOrder);

            if (resultFinish)
            {
                _dialogService.ShowMessage(LanguageManager.CommonManager.TheOrderHasBeenCompleted ?? "");

                // Navigation home is awaited before SelectedOrder and the top-bar button are
                // cleared.
                await _navigationService.HomeCommand.ExecuteAsync(null);

                OrderRepository.SelectedOrder = null;
                _pmfViewRegistry.ExtraButtonOnTopBar = null;
            }
            else
            {
                _dialogService.ShowMessage(LanguageManager.CommonManager.ThereWasProblemTryingToChangeTheStatusOfTheOrder ?? "");
            }
                

        }

        /// <summary>
        /// Returns true when the receipt would push the total past the plan. quantity is what would
        /// remain after it and is negative when over. Example: planned 100, already counted 70 and
        /// receiving 30 gives 0, which returns false, so receiving exactly up to the plan is
        /// allowed.
        /// </summary>
        public bool CheckIncomeQuantity(decimal qtyPlanned, decimal qtyProduced, decimal incomeQuantity, out decimal quantity)
        {

            quantity = qtyPlanned - (qtyProduced + ObjectToDecimalConverter.TryConvertToDecimal(incomeQuantity));

            return quantity < decimal.Zero;

        }
        /// <summary>
        /// Replaced by Loaded according to the resolution setting and raises a change notification.
        /// </summary>
        public IViewManager ViewManger
        {
            get { return _viewManger; }
            set
            {
                _viewManger = value;
                OnPropertyChanged(nameof(ViewManger));
            }
        }
        public InventoryIssueViewState InventoryIssueViewState
        {
            get { return _inventoryIssueViewState; }
            set
            {
                _inventoryIssueViewState = value;
                OnPropertyChanged(nameof(InventoryIssueViewState));
            }
        }

        private Visibility _progressBarVisibility;

        /// <summary>
        /// Collapsed on load, and shown only while the receipt document is being created.
        /// </summary>
        public Visibility ProgressBarVisibility
        {
            get { return _progressBarVisibility; }
            set
            {
                _progressBarVisibility = value;
                OnPropertyChanged(nameof(ProgressBarVisibility));
            }
        }


        private string _progressBarText;

        /// <summary>
        /// Text shown with the progress bar while the document is created.
        /// </summary>
        public string ProgressBarText
        {
            get { return _progressBarText; }
            set
            {
                _progressBarText = value;
                OnPropertyChanged(nameof(ProgressBarText));
            }
        }

        /// <summary>
        /// These unit properties are computed again on every read from the order's
        /// Receipt.UoMSelected. IncomeQuantityUoM dereferences SelectedOrder directly, so it needs
        /// a selected order.
        /// </summary>
        public string IncomeQuantitySelectedUoM => Utils.UoMFunction.GetSelectedUoM(OrderRepository?.SelectedOrder?.Receipt?.UoMSelected, OrderRepository);
        /// <summary>
        /// Multiplier from the selected unit to the base unit. For example, with a factor of 12,
        /// entering 2 in the selected unit gives 24 in the base unit.
        /// </summary>
        public decimal IncomeQuantitySelectedConverter => Utils.UoMFunction.GetSelectedUoMConverter(OrderRepository?.SelectedOrder?.Receipt?.UoMSelected, OrderRepository);
        public string IncomeQuantityUoM => OrderRepository.SelectedOrder.ItemUoM;

        /// <summary>
        /// _incomeQuantity is the single numeric value behind both text properties.
        /// </summary>
        private string _incomeQuantitySelectedString;
        private decimal _incomeQuantity;

        public string IncomeQuantitySelected
        {
            get
            {
                return _incomeQuantitySelectedString;
            }
            set
            {
                // The value must not be null; Loaded clears it with an empty string. Whitespace is
                // removed and '.' becomes ','. decimal.TryParse uses the current culture, so the
                // comma is read as a decimal separator only where the culture uses one.
                value = Regex.Replace(value, @"\s+", "");
                value = value.Replace('.', ',');
                _incomeQuantitySelectedString = value;
                if (decimal.TryParse(_incomeQuantitySelectedString, out decimal qty))
                {

                    // Example: "1.5" with factor 12 becomes "1,5", then 18, so IncomeQuantity
                    // shows "18". G29 drops trailing zeros after rounding to four places. The
                    // other side's field is written directly, so the two setters never call each
                    // other.
                    _incomeQuantityString = Math.Round((qty * IncomeQuantitySelectedConverter),4).ToString("G29").Replace('.', ',');
                    _incomeQuantity = Math.Round(qty * IncomeQuantitySelectedConverter, 4);
                    
                }
                else
                {
                    _incomeQuantityString = "";
                    _incomeQuantity = default;
                }
                
                
                OnPropertyChanged(nameof(IncomeQuantitySelected));
                OnPropertyChanged(nameof(IncomeQuantity));
            }
        }

        private string _incomeQuantityString;

        public string IncomeQuantity
        {
            get
            {
                return _incomeQuantityString;
            }
            set
            {
                value = Regex.Replace(value, @"\s+", "");
                value = value.Replace('.', ',');
                _incomeQuantityString = value;
                if (decimal.TryParse(_incomeQuantityString, out decimal qty))
                {
                    _incomeQuantity = qty;
                    // The reverse conversion divides by the factor, for example 18 / 12 = "1,5". A
                    // factor of zero makes this decimal division throw.
                    _incomeQuantitySelectedString = Math.Round((qty / IncomeQuantitySelectedConverter),4).ToString("G29").Replace('.', ',');
                }
                else
                {
                    _incomeQuantity = default;
                    _incomeQuantitySelectedString = "";
                }

                OnPropertyChanged(nameof(IncomeQuantity));
                OnPropertyChanged(nameof(IncomeQuantitySelected));
            }
        }

        /// <summary>
        /// Objects returned by the last successful document creation. It is null at the start of
        /// each creation and after Unloaded.
        /// </summary>
        public List<object> LastDocumentInfo { get; set; }


    }


}
