/*
 * Shows the BOM items of the order held in OrderRepository.SelectedOrder on a paged screen, as
 * cards or as one searchable list, lets the user open an item's inventory states or deliveries,
 * adjust release quantities and issue a stock document. Loaded fetches or refreshes the items,
 * appends a NoProduct placeholder and builds ViewList with view_Filter. The
 * InventoryIssueViewState property decides what ViewList holds: BOM items in ProductChoose, the
 * selected item's inventory states in InventoryChoose, its deliveries in DeliveryChoose. The two
 * toggle handlers switch between these and keep the product page in _lastActviePage. MakeIssueDoc
 * locks the shell, creates the document on a worker thread, then rebuilds the screen by calling
 * Unloaded and Loaded.
 */
using DevExpress.Data.Extensions;
using GalaSoft.MvvmLight.Messaging;
using NLog;
using Sage.PL.Common.ErrorHandler;
using Sage.PL.Reports.App.ViewModel.ViewModel;
using Sage.PL.Reports.Common;
using Sage.PL.Reports.Common.AsyncCommand;
using Sage.PL.Reports.Common.ExceptionHandling;
using Sage.PL.Reports.Common.Language.MainManager;
using Sage.PL.Reports.Common.PaginationBase;
using Sage.PL.Reports.Common.PaginationBase.Commands;
using Sage.PL.Reports.DialogBox.Enum;
using Sage.PL.Reports.DialogBox.Interface;
using Sage.PL.Reports.Keyboard.Interfaces;
using Sage.PL.Reports.Keyboard.Models;
using Sage.PL.Reports.Model;
using Sage.PL.Reports.Model.Bom;
using Sage.PL.Reports.Model.ErpObjects;
using Sage.PL.Reports.Model.Exceptions;
using Sage.PL.Reports.Model.Messages;
using Sage.PL.Reports.Model.Utils;
using Sage.PL.Reports.Services.Interfaces;
using Sage.PL.Reports.Services.Interfaces.Api.Navigator;
using Sage.PL.Reports.Services.Interfaces.Bom;
using Sage.PL.Reports.Services.Interfaces.Keyboards;
using Sage.PL.Reports.Services.Interfaces.Navigation;
using Sage.PL.Reports.Services.Interfaces.Orders;
using Sage.PL.Reports.Services.Interfaces.Settings;
using Sage.PL.Reports.Services.Interfaces.User;
using Sage.PL.Reports.Services.Interfaces.ViewModels;
using Sage.PL.Reports.Services.Interfaces.Views;
using Sage.PL.Reports.Services.Services.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Button = Sage.PL.Reports.Common.Button;

namespace Sage.PL.Reports.App.ViewModel.Bom
{
  public class InventoryIssueViewModel : PageViewModelBase, IViewModel, IInventoryIssueViewModel
  {
    private readonly IBomService _bomService;
    private readonly IBomRepository _bomRepository;
    private readonly INumericKeyboardServices _numericKeyboardServices;
    private readonly IKeyboardServices _keyboardServices;

    private readonly INavigationService _navigationService;
    private readonly IPmfViewRegistry _pmfViewRegistry;
    private readonly IUserRepository _usersRepository;
    private readonly IDialogService _dialogSerivce;
    private readonly ISettingsService _settingsService;
    private readonly Services.Interfaces.Api.ModuleLoaders.IServiceLoader _serviceLoader;
    /// <summary>
    /// The BOM item that the drill-down and quantity commands act on; SelectBomItem keeps its
    /// IsSelected flag in step with this field.
    /// </summary>
    private BomItem _selectedItem;
    private IViewManager _viewManger;
    /// <summary>
    /// Decides what ViewList holds and how AddUnitQty, MinusUnitQty, AddSet and FillBom behave.
    /// </summary>
    private InventoryIssueViewState _inventoryIssueViewState;
    private Visibility _pageNextItem;
    private Visibility _progressBarVisibility;
    private string _progressBarText;
    /// <summary>
    /// Flipped by every ChangedSortType call; SwitchView sets it to false first, so the first sort
    /// in list layout is ascending.
    /// </summary>
    private bool _directSort;
    private PresentationBomItem _modePresentation;
    private Visibility _visbilityKeyboardButton;
    private string _quantityToRelease;
    /// <summary>
    /// One instance per Loaded call, published as the extra top-bar button; SwitchView swaps its
    /// icon, and the toggle handlers and MakeIssueDoc hide and show it through the registry.
    /// </summary>
    private ButtonDescription _buttonDescription;
    /// <summary>
    /// Product page saved when a drill-down opens and restored when the user returns to the product
    /// list.
    /// </summary>
    private int _lastActviePage;
    public IOrderRepository OrderRepository { get; }
    public ILanguageManager LanguageManager { get; }
    public ICommand AddItemCommand { get; set; }
    public ICommand UnloadedCommand { get; set; }
    public ICommand ChangeDeliveriesCommand { get; set; }
    public ICommand LoadedCommand { get; set; }
    public ICommand SelectDeliveryCommand { get; set; }
    public ICommand SelectInventoryCommand { get; set; }
    public ICommand AddSetCommand { get; set; }
    public ICommand FillBomCommand { get; set; }
    public ICommand InventoryButtonCommand { get; set; }
    public ICommand MinusUnitQTYCommand { get; set; }
    public ICommand AddUnitQTYCommand { get; set; }
    public ICommand MakeInventoryDocCommand { get; set; }
    public ICommand ShowNumericKeyBoardCommand { get; set; }
    public ICommand SelectBomItemCommand { get; set; }
    public ICommand SelectPageForBomItemCommand { get; set; }
    public ICommand OpenKeyboardCommand { get; set; }

    public ICommand ChangedSortTypeCommand { get; set; }

    /// <summary>
    /// AfterCreateDocument receives LastDocumentInfo after a successful document; BeforeLoaded and
    /// AfterLoaded bracket the body of Loaded.
    /// </summary>
    public IssueViewDelegate AfterCreateDocument { get; set; }
    public IssueViewDelegate BeforeLoaded { get; set; }
    public IssueViewDelegate AfterLoaded { get; set; }

    public InventoryIssueViewModel(IBomService bomService, IBomRepository bomRepository, INumericKeyboardServices numericKeyboardServices,
      IKeyboardServices keyboardServices, INavigationService navigationService, IPmfViewRegistry pmfViewRegistry,
      IUserRepository usersRepository, IDialogService dialogService, ISettingsService settingsService,
      Services.Interfaces.Api.ModuleLoaders.IServiceLoader serviceLoader, IOrderRepository orderRepository, ILanguageManager languageManager)
    {
      _bomService = bomService;
      _bomRepository = bomRepository;
      _numericKeyboardServices = numericKeyboardServices;
      _keyboardServices = keyboardServices;
      _navigationService = navigationService;
      _pmfViewRegistry = pmfViewRegistry;
      _usersRepository = usersRepository;
      _dialogSerivce = dialogService;
      _settingsService = settingsService;
      _serviceLoader = serviceLoader;
      OrderRepository = orderRepository;
      LanguageManager = languageManager;
      // Both paging commands get this instance, so they work on the CurrentPage, TotalPages and
      // ViewList set below.
      NextPageCommand = new NextPageCommand(this);
      PreviousPageCommand = new PreviousPageCommand(this);
      AddItemCommand = new AwaitableCommand(ShowProductsDialog);
      UnloadedCommand = new AwaitableCommand(Unloaded, false);
      ChangeDeliveriesCommand = new AwaitableCommand(DeliveryButtonPressed);
      LoadedCommand = new AwaitableCommand(Loaded, false);
      SelectDeliveryCommand = new AwaitableCommand(SelectDelivery);
      SelectInventoryCommand = new AwaitableCommand(SelectInventory);
      // AddSet and FillBom ignore the command parameter and can run only while no dialog is open.
      AddSetCommand = new AwaitableCommand(() => AddSet(null), AddSetCanExecuted);
      FillBomCommand = new AwaitableCommand(() => FillBom(null), FillBomCanExecuted);
      InventoryButtonCommand = new AwaitableCommand(InventoryStateButtonPressed);
      MinusUnitQTYCommand = new AwaitableCommand(MinusUnitQty, false);
      AddUnitQTYCommand = new AwaitableCommand(AddUnitQty, false);
      MakeInventoryDocCommand = new AwaitableCommand(MakeIssueDoc);
      // Toggles the numeric keyboard directly on the service, with no guard.
      ShowNumericKeyBoardCommand = new AwaitableCommand(numericKeyboardServices.ReverseVisibility);
      // The item is passed on, so the guard is checked at the call.
      SelectBomItemCommand = new AwaitableCommand(x => SelectBomItemCanExecuted(x) ? SelectBomItem(x) : Task.CompletedTask);
      SelectPageForBomItemCommand = new AwaitableCommand(FindPageForBomItem);
      OpenKeyboardCommand = new MyRelayCommand(x => _keyboardServices.ShowKeyboard());
      ChangedSortTypeCommand = new AwaitableCommand(ChangedSortType);
    }


    /// <summary>
    /// Resets the screen to product choice in card layout and rebuilds ViewList from the selected
    /// order; MakeIssueDoc runs it again after each document. BeforeLoaded fires on every call, but
    /// AfterLoaded fires only when an order is selected and nothing throws.
    /// </summary>
    private Task Loaded(object arg)
    {
      BeforeLoaded?.Invoke(this);
      ProgressBarVisibility = Visibility.Collapsed;
      // Card layout is the start state; collapsing the list makes the ListViewVisibility setter
      // show PageNextItem.
      _isCardView = true;
      ListViewVisibility = Visibility.Collapsed;
      // The on-screen keyboard button is hidden when the setting says an external keyboard is
      // used.
      VisbilityKeyboardButton = _settingsService.GetSettingWorkWithExternalKeyboard() ? Visibility.Collapsed : Visibility.Visible;
      // A new button on each load resets any icon SwitchView set earlier back to the list icon,
      // matching card layout.
      _buttonDescription = new ButtonDescription
      {
        VectorIconPath = "M9,5V9H21V5M9,19H21V15H9M9,14H21V10H9M4,9H8V5H4M4,19H8V15H4M4,14H8V10H4V14Z",
        Command = new AwaitableCommand(SwitchView, false)
      };
      _pmfViewRegistry.ExtraButtonOnTopBar = _buttonDescription;

      SelectedItem = null;
      ModePresentation = _settingsService.GetSettingPresentationBomItem();
      InventoryIssueViewState = InventoryIssueViewState.ProductChoose;

      try
      {
        try
        {
          // A resolution that matches neither case keeps the view manager already assigned.
          switch (_settingsService.GetSettingResolution())
          {
            case Resolution.Ratio16_9:
              ViewManger = new ViewManger16x9();
              break;
            case Resolution.Ratio4_3:
              ViewManger = new ViewManager4x3();
              break;
          }
        }
        catch (Exception e)
        {
          // Any failure while reading the resolution setting falls back to the 4:3 layout.
          ViewManger = new ViewManager4x3();
        }


        // With no selected order the method stops here, so ViewList and paging keep their old
        // values and AfterLoaded is not invoked.
        if (OrderRepository.SelectedOrder == null) return Task.CompletedTask;

        //Pobierz pozycje BOM w przypadku pustej listy
        if (OrderRepository.SelectedOrder.BomItems == null)
        {
          // The first load for an order fetches its items; later loads keep the collection and
          // only refresh values for items that have a Product.
          OrderRepository.SelectedOrder.BomItems = _bomRepository.GetBomItems(OrderRepository.SelectedOrder.ID);
        }

        // Pobierz stany dostepnych i magazynu dla elementów z produktem
        else
        {
          _bomRepository.GetValuesForItems(OrderRepository.SelectedOrder.BomItems.Where(c => c.Product != null).ToObservableCollection());
        }
        // Dodaj element do rozpoczęcia spisywania Poza magazynem
        if (OrderRepository.SelectedOrder.BomItems.All(c => c.BomItemState != BomItemState.NoProduct))
          OrderRepository.SelectedOrder.BomItems.Add(new BomItem() { BomItemState = BomItemState.NoProduct });
        // The check just above adds the NoProduct placeholder only when the order has none, so
        // repeated loads do not add a second one.
        _keyboardServices.CloseKeyboard();

        // ToList copies the items, so later changes to the order's collection show only after
        // ViewList is rebuilt. Sorting descending on a possibly null state puts items with no
        // SelectedInventory last, because the default comparer ranks null lowest.
        ViewList = new CollectionViewSource
        {
          Source = OrderRepository.SelectedOrder.BomItems.OrderByDescending(c => c.SelectedInventory?.State).ToList()

        };
        #region Paginacja
        CurrentPage = 1;
        ItemPerPage = ViewManger.ItemsPerPage;
        // The page count includes the placeholder entry.
        TotalPages = CalculateTotalPages(OrderRepository.SelectedOrder.BomItems.Count);
        ViewList.Filter += view_Filter;
        PreviousPageEnabled = false;
        NextPageCommand.CanExecute(null);
        #endregion

        AfterLoaded?.Invoke(this);
      }
      catch (Exception)
      {
        // Any exception after the resolution step shows one fixed message, and the screen keeps
        // whatever state was set before the failure.
        _dialogSerivce.ShowMessage("Błąd podczas ładowania okna");
      }
      return Task.CompletedTask;
    }



    /// <summary>
    /// Removes the extra top-bar button and closes the keyboard; MakeIssueDoc also calls it before
    /// reloading.
    /// </summary>
    private Task Unloaded(object arg)
    {
      _pmfViewRegistry.ExtraButtonOnTopBar = null;
      _keyboardServices.CloseKeyboard();
      return Task.CompletedTask;
    }

    /// <summary>
    /// Toggles between paged cards and a single-page list, rebuilding ViewList from its current
    /// source each time; _isCardView is flipped only at the end.
    /// </summary>
    private Task SwitchView(object arg)
    {

      if(_isCardView == true)
      {
        _buttonDescription.VectorIconPath = "M3,11H11V3H3M3,21H11V13H3M13,21H21V13H13M13,3V11H21V3";
        // The current source is copied, so the order's own collection is not changed.
        var data = new List<BomItem>(ViewList.View.SourceCollection.Cast<BomItem>());


        // Drops the last entry of the source; the card branch below appends the NoProduct
        // placeholder at the end. An empty source makes RemoveAt throw.
        data.RemoveAt(data.Count - 1);
        ViewList = new CollectionViewSource { Source = data };
        CurrentPage = 1;
        // One page holds every item, so the list needs no paging.
        ItemPerPage = data.Count;
        ChangeTextSearch = "";
        ViewList.Filter += ProductFilter;
        // Setting false first makes the following ChangedSortType sort ascending by name. That
        // call also rebuilds ViewList and attaches ProductFilter.
        DirectSort = false;
        ChangedSortType(null);

        ListViewVisibility = Visibility.Visible;

      }
      else
      {
        _buttonDescription.VectorIconPath = "M9,5V9H21V5M9,19H21V15H9M9,14H21V10H9M4,9H8V5H4M4,19H8V15H4M4,14H8V10H4V14Z";
        var data = new List<BomItem>(ViewList.View.SourceCollection.Cast<BomItem>());

        // Restores the card order by inventory state and appends a new placeholder for the cards.
        data = data.OrderByDescending(x => x.SelectedInventory?.State).ToList();
        data.Add(new BomItem() { BomItemState = BomItemState.NoProduct });
        ViewList = new CollectionViewSource { Source = data };
        CurrentPage = 1;
        ItemPerPage = ViewManger.ItemsPerPage;
        ViewList.Filter -= ProductFilter;
        TotalPages = CalculateTotalPages(data.Count());
        ViewList.Filter += view_Filter;
        PreviousPageEnabled = false;
        NextPageCommand.CanExecute(null);

        ListViewVisibility = Visibility.Collapsed;
      }
      _isCardView = !_isCardView;
      _pmfViewRegistry.ExtraButtonOnTopBar = _buttonDescription;
      return Task.CompletedTask;
    }

    /// <summary>
    /// Asks for confirmation, issues the document through the BOM service off the UI thread,
    /// reports the result and reloads the screen. LastDocumentInfo is emptied first, so a cancelled
    /// or failed run leaves no previous document info.
    /// </summary>
    private async Task MakeIssueDoc(object arg)
    {
      LastDocumentInfo = new List<object>();
      if (_dialogSerivce.IsDialogOpen) return;
      // Jeśli nie - stwórz dowód 
      if (_dialogSerivce.ShowDialog(new Sage.PL.Reports.DialogBox.DialogParams()
      {
        DialogButtons = DialogButtons.OkCancel,
        Text = LanguageManager.CommonManager.WantToCreateDocument
      }) == DialogResult.Cancel) return;



      // Checked before the screen is locked below, so returning here leaves it usable.
      if (OrderRepository.SelectedOrder.BomItems == null)
      {
        _dialogSerivce.ShowMessage(LanguageManager.CommonManager.NoProductsAreIndicated);
        return;
      }
      // A missing translation gives an empty progress text instead of null.
      ProgressBarText = LanguageManager.CommonManager.TheDocumentIsBeingIssued ?? "";
      ProgressBarVisibility = Visibility.Visible;
      var svm = _serviceLoader.ResolveType<IShellViewModel>();

      // Navigation, logout and the top-bar button stay disabled until the service returns.
      svm.NaviagtionButtonsEnabled = false;
      svm.IsLogoutEnabled = false;
      _pmfViewRegistry.ExtraButtonOnTopBar.Visibility = Visibility.Hidden;

      if (InventoryIssueViewState == InventoryIssueViewState.DeliveryChoose && SelectedItem != null)
      {
        // Brings the item total in line with its deliveries before issuing; deliveries releasing 2
        // and 3 give the item 5.
        SelectedItem.QuantityToRelease = SelectedItem.Deliveries.Sum(c => c.QuantityToRelease);
      }

      #region Wydaj dokument 16-D \ 24-RW

      // Task.Run keeps the UI thread free while the document is made. The result is cast to a
      // tuple: Item1 carries the outcome and the user message, Item2 the document info.
      var feedback = await Task.Run(() =>
      {
        return (Tuple<FeedbackMessage, List<object>>)_bomService.MakeInventoryDocument(new MakeInventoryDocumentParam(StockDocKind.InventoryRW256));
      });

      ProgressBarVisibility = Visibility.Collapsed;
      if (feedback.Item1.IsSuccess)
      {
        LastDocumentInfo = feedback.Item2;
        AfterCreateDocument?.Invoke(LastDocumentInfo);
      }
      // The service message is shown on success and on failure alike.
      _dialogSerivce.ShowMessage(feedback.Item1.MessageToUser);

      svm.NaviagtionButtonsEnabled = true;
      svm.IsLogoutEnabled = true;
      _pmfViewRegistry.ExtraButtonOnTopBar.Visibility = Visibility.Visible;
      // The reload returns the screen to product choice, card layout and page 1, and fetches fresh
      // values for the items.
      await Unloaded(null);
      await Loaded(null);
      #endregion

    }


    /// <summary>
    /// Each setter below stores the value and raises PropertyChanged every time, even when the
    /// value is unchanged.
    /// </summary>
    public BomItem SelectedItem
    {
      get { return _selectedItem; }
      set
      {
        _selectedItem = value;
        OnPropertyChanged("SelectedItem");
      }
    }

    public IViewManager ViewManger
    {
      get { return _viewManger; }
      set
      {
        _viewManger = value;
        OnPropertyChanged("ViewManger");
      }
    }

    public InventoryIssueViewState InventoryIssueViewState
    {
      get { return _inventoryIssueViewState; }
      set
      {
        _inventoryIssueViewState = value;
        OnPropertyChanged("InventoryIssueViewState");
      }
    }

    public Visibility PageNextItem
    {
      get { return _pageNextItem; }
      set
      {
        _pageNextItem = value;
        OnPropertyChanged("PageNextItem");
      }
    }

    public Visibility ProgressBarVisibility
    {
      get { return _progressBarVisibility; }
      set
      {
        _progressBarVisibility = value;
        OnPropertyChanged("ProgressBarVisibility");
      }
    }

    public string ProgressBarText
    {
      get { return _progressBarText; }
      set
      {
        _progressBarText = value;
        OnPropertyChanged("ProgressBarText");
      }
    }
    public bool DirectSort
    {
      get { return _directSort; }
      set
      {
        _directSort = value;
        OnPropertyChanged("DirectSort");
      }
    }

    public PresentationBomItem ModePresentation
    {
      get { return _modePresentation; }
      set
      {
        _modePresentation = value;
        OnPropertyChanged("ModePresentation");
      }
    }

    public Visibility VisbilityKeyboardButton
    {
      get { return _visbilityKeyboardButton; }
      set
      {
        _visbilityKeyboardButton = value;
        OnPropertyChanged("VisbilityKeyboardButton");
      }
    }

    public string QuantityToRelease
    {
      get { return _quantityToRelease; }
      set
      {
        _quantityToRelease = value;
        OnPropertyChanged("QuantityToRelease");
      }
    }
    public List<object> LastDocumentInfo { get; set; }


    /// <summary>
    /// Computed from the IsSelected flags of the selected item's deliveries, with no backing field,
    /// so the handlers raise its change notice themselves.
    /// </summary>
    public Delivery SelectedDelivery
    {
      get
      {
        try
        {
          // SingleOrDefault throws when more than one delivery is flagged; the catch turns that,
          // and a null Deliveries list, into null.
          return SelectedItem?.Deliveries.SingleOrDefault(c => c.IsSelected == true);
        }
        catch (Exception e)
        {
          return null;
        }


      }

    }

    /// <summary>
    /// Clears every flag before marking the chosen delivery, so at most one stays selected and
    /// SelectedDelivery can resolve it. A non-Delivery argument, such as null from an empty list,
    /// changes nothing.
    /// </summary>
    private Task SelectDelivery(object arg)
    {
      if (arg is Delivery)
      {
        foreach (var selectedItemDelivery in SelectedItem.Deliveries)
        {
          selectedItemDelivery.IsSelected = false;
        }

        (arg as Delivery).IsSelected = true;
        OnPropertyChanged("SelectedDelivery");
      }
      return Task.CompletedTask;
    }
    /// <summary>
    /// Applies the chosen inventory state to the selected item and loads its deliveries for that
    /// inventory. Calling InventoryStateButtonPressed while in InventoryChoose takes its return
    /// branch back to the product list, unless the permission check stops it. The release quantity
    /// then restarts at 0.
    /// </summary>
    private Task SelectInventory(object arg)
    {
      if (SelectedItem != null)
      {
        if (arg is Sage.PL.Reports.Model.InventoryState.InventoryState)
        {
          var state = arg as Sage.PL.Reports.Model.InventoryState.InventoryState;
          _bomRepository.SetInventory(SelectedItem, state);
          _bomRepository.GetDeliveries(SelectedItem, state.InventoryID);
          InventoryStateButtonPressed(null);
          SelectedItem.QuantityToRelease = 0;
        }
      }
      return Task.CompletedTask;
    }

    private string _changeTextSearch;
    /// <summary>
    /// The setter refreshes ViewList.View before notifying, so ViewList must already be set; the
    /// refresh runs ProductFilter again when it is attached.
    /// </summary>
    public string ChangeTextSearch
    {
      get { return _changeTextSearch; }
      set
      {
        _changeTextSearch = value;
        ViewList.View.Refresh();
        OnPropertyChanged("ChangeTextSearch");
      }
    }

    /// <summary>
    /// True for paged cards, false for the single-page list.
    /// </summary>
    private bool _isCardView;

    private Visibility _listViewVisibility;
    /// <summary>
    /// PageNextItem takes the opposite visibility; Hidden leaves it unchanged.
    /// </summary>
    public Visibility ListViewVisibility
    {
      get { return _listViewVisibility; }
      set
      {

        _listViewVisibility = value;
        if (_listViewVisibility == Visibility.Visible)
        {
          PageNextItem = Visibility.Collapsed;
        }
        else if (_listViewVisibility == Visibility.Collapsed)
        {
          PageNextItem = Visibility.Visible;
        }
        OnPropertyChanged("ListViewVisibility");
      }
    }
    /// <summary>
    /// Toggles between the product list and the selected item's deliveries. Leaving deliveries
    /// restores the saved page and layout. Entering needs a SelectedItem and selects the first
    /// delivery so the quantity buttons have a target.
    /// </summary>
    private Task DeliveryButtonPressed(object arg)
    {
      if (_dialogSerivce.IsDialogOpen) return Task.CompletedTask;

      try
      {
        if (InventoryIssueViewState == InventoryIssueViewState.DeliveryChoose)
        {

          // The product list is rebuilt from the order's collection in the same state order that
          // Loaded uses.
          var data = OrderRepository.SelectedOrder.BomItems.OrderByDescending(c => c.SelectedInventory?.State).ToList();
          if (_isCardView == false)
          {
            ListViewVisibility = Visibility.Visible;
            // The list layout, as SwitchView lays it out: no NoProduct entry, one page, the search filter.
            data.RemoveAll(c => c.BomItemState == BomItemState.NoProduct);
          }
          _pmfViewRegistry.ExtraButtonOnTopBar.Visibility = Visibility.Visible;
          ViewList = new CollectionViewSource { Source = data };
          ChangeTextSearch = "";
          CurrentPage = _lastActviePage;
          ItemPerPage = _isCardView ? ViewManger.ItemsPerPage : data.Count;
          // TotalPages counts every order item, placeholder included, in both layouts.
          TotalPages = CalculateTotalPages(OrderRepository.SelectedOrder.BomItems.Count);
          ViewList.Filter += view_Filter;
          if (_isCardView == false) ViewList.Filter += ProductFilter;
          if (_lastActviePage == 1)
          {
            PreviousPageEnabled = false;
          }
          NextPageCommand.CanExecute(null);
          InventoryIssueViewState = InventoryIssueViewState.ProductChoose;
          if (SelectedItem != null)
          {
            // A false bool keeps the item's own total and the delivery selection. True, or any
            // non-bool argument, sets the total to the sum over the deliveries and clears the
            // selection.
            if (arg is bool)
            {
              var isShortaged = (bool)arg;
              if (isShortaged == true)
              {
                SelectedItem.QuantityToRelease = SelectedItem.Deliveries.Sum(c => c.QuantityToRelease);

                foreach (var delivery in SelectedItem.Deliveries.Where(x => x.IsSelected == true))
                {
                  delivery.IsSelected = false;
                }
              }
            }
            else
            {
              SelectedItem.QuantityToRelease = SelectedItem.Deliveries.Sum(c => c.QuantityToRelease);

              foreach (var delivery in SelectedItem.Deliveries.Where(x => x.IsSelected == true))
              {
                delivery.IsSelected = false;
              }
            }
          }
        }
        else if (InventoryIssueViewState != InventoryIssueViewState.DeliveryChoose && SelectedItem != null)
        {
          InventoryIssueViewState = InventoryIssueViewState.DeliveryChoose;
          if (_isCardView == false)
          {
            ListViewVisibility = Visibility.Collapsed;

          }
          _pmfViewRegistry.ExtraButtonOnTopBar.Visibility = Visibility.Hidden;
          // With neither branch taken, because there is no SelectedItem, only the filter and
          // command lines below run on the current ViewList.
          ViewList = new CollectionViewSource { Source = SelectedItem?.Deliveries };
          _lastActviePage = CurrentPage;
          CurrentPage = 1;
          ItemPerPage = ViewManger.ItemsPerPage;
          TotalPages = CalculateTotalPages(SelectedItem.Deliveries.Count);
          // The item's deliveries are filled through the BOM service after TotalPages is taken
          // from their count.
          _bomService.FillBomItemDeliveries(SelectedItem, false);
          foreach (var delivery in SelectedItem.Deliveries.Where(x => x.IsSelected == true))
          {
            delivery.IsSelected = false;
          }
          // FirstOrDefault gives null for an empty list, and SelectDelivery then selects nothing.
          SelectDelivery(SelectedItem.Deliveries.FirstOrDefault());
        }
        ViewList.Filter += view_Filter;
        NextPageCommand.CanExecute(null);
      }
      catch (Exception e)
      {
        // Exceptions go to the shared handler, and the change notice below still runs.
        ExceptionHandler.Handle(e);

      }
      OnPropertyChanged("SelectedDelivery");
      return Task.CompletedTask;
    }


    /// <summary>
    /// Toggles between the product list and the selected item's inventory states. The permission
    /// check runs before the open-dialog check, so a denied user gets the message even while a
    /// dialog is open.
    /// </summary>
    private Task InventoryStateButtonPressed(object arg)
    {

      if (_usersRepository.IsPermitted(permission => permission.IssueInventoryChange, false) == false)
      {
        _dialogSerivce.ShowMessage(LanguageManager.CommonManager.NoPermission??"");
        return Task.CompletedTask;
      }
      if (_dialogSerivce.IsDialogOpen) return Task.CompletedTask;

      if (InventoryIssueViewState == InventoryIssueViewState.InventoryChoose)
      {

        if (OrderRepository.SelectedOrder.BomItems == null)
        {
          OrderRepository.SelectedOrder.BomItems = _bomRepository.GetBomItems(OrderRepository.SelectedOrder.ID);
        }
        // The snapshot is taken before the placeholder check below, so a placeholder added here is
        // not in this list.
        var data = OrderRepository.SelectedOrder.BomItems.OrderByDescending(c => c.SelectedInventory?.State).ToList();
        // Sprawdz czy otwarlismy tą zawłokę po raz pierwszy
        if (OrderRepository.SelectedOrder.BomItems.All(c => c.BomItemState != BomItemState.NoProduct))
          OrderRepository.SelectedOrder.BomItems.Add(new BomItem() { BomItemState = BomItemState.NoProduct });
        if (_isCardView == false)
        {
          ListViewVisibility = Visibility.Visible;
          // The list layout, as SwitchView lays it out: no NoProduct entry, one page, the search filter.
          data.RemoveAll(c => c.BomItemState == BomItemState.NoProduct);
        }
        _pmfViewRegistry.ExtraButtonOnTopBar.Visibility = Visibility.Visible;
        // The search is cleared before ViewList is replaced, so this refresh runs on the previous
        // view.
        ChangeTextSearch = "";
        ViewList = new CollectionViewSource { Source = data };
        CurrentPage = _lastActviePage;
        ItemPerPage = _isCardView ? ViewManger.ItemsPerPage : data.Count;
        if (_isCardView == false) ViewList.Filter += ProductFilter;
        TotalPages = CalculateTotalPages(OrderRepository.SelectedOrder.BomItems.Count);
        InventoryIssueViewState = InventoryIssueViewState.ProductChoose;

        if (SelectedItem != null)
        {
          foreach (var delivery in SelectedItem.Deliveries.Where(x => x.IsSelected == true))
          {
            delivery.IsSelected = false;
          }
        }
      }
      else if (InventoryIssueViewState != InventoryIssueViewState.InventoryChoose && SelectedItem != null)
      {
        InventoryIssueViewState = InventoryIssueViewState.InventoryChoose;
        if (_isCardView == false)
        {
          ListViewVisibility = Visibility.Collapsed;
        }
        _pmfViewRegistry.ExtraButtonOnTopBar.Visibility = Visibility.Hidden;
        ViewList = new CollectionViewSource { Source = SelectedItem?.InventoryStates };
        _lastActviePage = CurrentPage;
        CurrentPage = 1;
        ItemPerPage = ViewManger.ItemsPerPage;

        // Paging uses the number of inventory states; delivery flags are cleared so no delivery
        // stays selected after the switch.
        TotalPages = CalculateTotalPages(SelectedItem.InventoryStates.Count());
        foreach (var delivery in SelectedItem.Deliveries.Where(x => x.IsSelected == true))
        {
          delivery.IsSelected = false;
        }
      }
      // view_Filter is attached to whichever ViewList either branch built, or to the current one
      // when neither branch ran.
      ViewList.Filter += view_Filter;
      NextPageCommand.CanExecute(null);
      OnPropertyChanged("SelectedDelivery");
      return Task.CompletedTask;
    }

    /// <summary>
    /// Adds one unit to the passed BomItem; a parameter that is not a BomItem is ignored, and so is
    /// InventoryChoose.
    /// </summary>
    private Task AddUnitQty(object param)
    {
      BomItem item = param as BomItem;
      if (item != null)
      {
        switch (InventoryIssueViewState)
        {
          case InventoryIssueViewState.ProductChoose:
            // No upper bound applies while choosing products.
            item.QuantityToRelease = item.QuantityToRelease + 1;
            break;
          case InventoryIssueViewState.DeliveryChoose:
            // Adds a unit only while the delivery's release quantity stays within its ProductState.
            // The tolerance absorbs floating-point error: ProductState 5 and QuantityToRelease 4 allow
            // the increment, 5 blocks it, and so does 2 with a stock of 2.5. The item and the delivery
            // grow together, so the item total keeps matching the sum over its deliveries.
            if (SelectedDelivery != null && SelectedDelivery.QuantityToRelease + 1 <= SelectedDelivery.ProductState + 0.00001)
            {
              item.QuantityToRelease = item.QuantityToRelease + 1;
              SelectedDelivery.QuantityToRelease = SelectedDelivery.QuantityToRelease + 1;
            }
            break;
        }
      }
      return Task.CompletedTask;
    }

    /// <summary>
    /// Removes one unit. In DeliveryChoose the passed item and its own flagged delivery drop
    /// together, and only while that delivery's quantity is not zero: 1 goes to 0, and 0 blocks the
    /// decrement.
    /// </summary>
    private Task MinusUnitQty(object param)
    {
      BomItem item = param as BomItem;
      if (item != null)
      {
        if (InventoryIssueViewState == InventoryIssueViewState.DeliveryChoose)
        {
          Delivery selectedDelivery = item.Deliveries.FirstOrDefault(x => x.IsSelected == true);

          if (selectedDelivery != null && Math.Abs(selectedDelivery.QuantityToRelease) > 0.000001)
          {
            item.QuantityToRelease = item.QuantityToRelease - 1;
            selectedDelivery.QuantityToRelease = selectedDelivery.QuantityToRelease - 1;
          }
        }
        else if (InventoryIssueViewState == InventoryIssueViewState.ProductChoose)
        {
          // The release quantity does not go below zero.
          item.QuantityToRelease = Math.Max(0, item.QuantityToRelease - 1);
        }

      }
      else if (InventoryIssueViewState == InventoryIssueViewState.DeliveryChoose && SelectedItem != null && SelectedDelivery != null)
      {
        // With no item passed, the selected item and its selected delivery are decremented
        // together, without the zero check.
        SelectedItem.QuantityToRelease = SelectedItem.QuantityToRelease - 1;
        SelectedDelivery.QuantityToRelease = SelectedDelivery.QuantityToRelease - 1;

      }
      return Task.CompletedTask;
    }

    /// <summary>
    /// Both set commands are blocked while a dialog is open and pass the current view state to the
    /// BOM service.
    /// </summary>
    private bool AddSetCanExecuted(object x) => !_dialogSerivce.IsDialogOpen;
    private Task AddSet(object c) => _bomService.AddSet(InventoryIssueViewState);

    private bool FillBomCanExecuted(object x) => !_dialogSerivce.IsDialogOpen;
    private Task FillBom(object c) => _bomService.FillBom(InventoryIssueViewState);


    /// <summary>
    /// Checked by the lambda in the constructor before SelectBomItem runs.
    /// </summary>
    private bool SelectBomItemCanExecuted(object param) => !_dialogSerivce.IsDialogOpen;
    /// <summary>
    /// Marks the passed BomItem as the only selected item and points an open numeric keyboard at
    /// it. Null clears the selection, and any other type does nothing. Exceptions are dropped and
    /// the method completes normally.
    /// </summary>
    private Task SelectBomItem(object param)
    {
      if (_dialogSerivce.IsDialogOpen) return Task.CompletedTask;

      try
      {
        BomItem item = param as BomItem;
        if (item != null)
        {

          // Clearing the flag on every order item keeps at most one card highlighted.
          foreach (var bo in OrderRepository.SelectedOrder.BomItems.Where(x => x.IsSelected == true))
          {
            bo.IsSelected = false;
          }
          SelectedItem = item;
          SelectedItem.IsSelected = true;
          if (_numericKeyboardServices.IsNumericKeyboardOpen)
          {
            _numericKeyboardServices.Show(item);
          }
        }
        if (param == null)
        {
          if (SelectedItem != null)
          {
            SelectedItem.IsSelected = false;
          }
          SelectedItem = null;
        }
      }
      catch (Exception e) { }
      return Task.CompletedTask;
    }
    /// <summary>
    /// Opens the product-adding view only when the user may attach products to the BOM; otherwise
    /// it returns with no message.
    /// </summary>
    private Task ShowProductsDialog(object arg)
    {
      if (_usersRepository.IsPermitted(c => c.AttachProductToBom, true) == false)
        return Task.CompletedTask;
      _navigationService.SetViewCommand.Execute("AddProductView");
      return Task.CompletedTask;
    }

    private Task FindPageForBomItem(object arg)
    {

      try
      {
        var item = arg as BomItem;
        if (item != null)
        {
          // The index is taken from the list as shown, in its sorted order. FindItemPage returns -1
          // when no page is found, and then the page is left unchanged.
          var index = ViewList.View.SourceCollection.OfType<BomItem>().FindIndex(x => x.Id == item.Id);
          var page = FindItemPage(index);
          if (page != -1)
            Application.Current.Dispatcher.Invoke(() =>
            {
              CurrentPage = page;
              ViewList.View.Refresh();
              NextPageCommand.CanExecute(null);
              PreviousPageCommand.CanExecute(null);
            });
        }
      }
      catch (Exception e)
      { }
      // Exceptions, such as a ViewList with no view yet, are dropped and the page stays as it was.
      return Task.CompletedTask;
    }


    private Task ChangedSortType(object arg)

    {
      // Each call reverses the order: true sorts by ItemName ascending, false sorts descending.
      // The source is rebuilt from the current view; items without a Product sort as no name.
      DirectSort = !DirectSort;
      // The new source is sorted from the current view's items, so entries removed in list layout
      // stay removed. Clearing the search after attaching ProductFilter refreshes the new view.
      if (DirectSort)
      {
        ViewList = new CollectionViewSource
        {
          Source = ViewList.View.SourceCollection.Cast<BomItem>().OrderBy(x => x.Product?.ItemName)

        };
        ViewList.Filter += ProductFilter;
        ChangeTextSearch = "";
      }
      if (!DirectSort)
      {
        ViewList = new CollectionViewSource
        {
          Source = ViewList.View.SourceCollection.Cast<BomItem>().OrderByDescending(x => x.Product?.ItemName)

        };
        ViewList.Filter += ProductFilter;
        ChangeTextSearch = "";
      }
      return Task.CompletedTask;
    }


    /// <summary>
    /// An empty search accepts every entry, and so does any entry that is not a BomItem. Otherwise
    /// the match is a case-insensitive substring test on the product name: "bolt" matches "M6
    /// BOLT". Items with no Product or no name are rejected.
    /// </summary>
    private void ProductFilter(object sender, FilterEventArgs e)
    {
      if (string.IsNullOrEmpty(ChangeTextSearch))
      {
        e.Accepted = true;
      }
      else
      {

        var product = e.Item as BomItem;
        if (product == null)
        {
          e.Accepted = true;
          return;
        }
        if (product.Product?.ItemName?.ToUpper().Contains(ChangeTextSearch.ToUpper()) == true)
        {
          e.Accepted = true;
        }
        else
        {
          e.Accepted = false;
        }
      }
    }
  }
}
