/*
 * Backs a screen that lists products the user can attach to the currently selected order's bill of
 * materials, then opens the attach dialog for the product picked. When the view loads, Loaded
 * builds the product list from the products repository and sets layout values from the keyboard
 * and mouse settings, opening the on-screen keyboard when no external keyboard is used. AddProduct
 * and Loaded both read the order held in the order repository's SelectedOrder, and Unloaded closes
 * the on-screen keyboard if it is still open.
 */
using System;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Sage.PL.Reports.Common;
using Sage.PL.Reports.Common.AsyncCommand;
using Sage.PL.Reports.Common.Language.MainManager;
using Sage.PL.Reports.DAL.PMF;
using Sage.PL.Reports.DAL.PMF.Context;
using Sage.PL.Reports.Services.Interfaces;
using Sage.PL.Reports.Services.Interfaces.Bom;
using Sage.PL.Reports.Services.Interfaces.Orders;
using Sage.PL.Reports.Services.Interfaces.ProductsRepository;
using Sage.PL.Reports.Services.Interfaces.Settings;
using Sage.PL.Reports.Model.Operations;

namespace Sage.PL.Reports.App.ViewModel
{   
    public class AddProductViewModel : NotifyPropertyChanged, IViewModel
    {
        #region Commands

        public ICommand LoadedCommand { get; set; }
        public ICommand UnloadedCommand { get; set; }
        public ICommand AddProductCommand { get; set; }
        public ICommand OpenKeyboardCommand { get; set; }

        #endregion

        #region Services

        public IKeyboardServices KeyboardServices { get; }
        public ISettingsService SettingsService { get; }
        public ILanguageManager LanguageManager { get; }
        private readonly IBomRepository _bomRepository;
        private readonly IOrderRepository _orderRepository;
        private readonly IBomService _bomService;
        private readonly IProductsRepository _productsRepository;

        #endregion

        #region Fields

        private Thickness _gridMargin;
        private Thickness _buttonMargin;
        private double _searchPanelHeight;
        private ObservableCollection<ProductsView> _products;

        #endregion

        /// <summary>
        /// The load, unload and add handlers are wrapped in AwaitableCommand, and the keyboard
        /// command simply asks the keyboard service to show the keyboard.
        /// </summary>
        public AddProductViewModel(IKeyboardServices keyboardServices, ISettingsService settingsService, ILanguageManager languageManager,
            IBomRepository bomRepository, IOrderRepository orderRepository, IBomService bomService, IProductsRepository productsRepository)
        {
            KeyboardServices = keyboardServices;
            SettingsService = settingsService;
            LanguageManager = languageManager;
            _bomRepository = bomRepository;
            _orderRepository = orderRepository;
            _bomService = bomService;
            _productsRepository = productsRepository;

            LoadedCommand = new AwaitableCommand(Loaded, false);
            UnloadedCommand = new AwaitableCommand(Unloaded, false);
            AddProductCommand = new AwaitableCommand(AddProduct);
            OpenKeyboardCommand = new MyRelayCommand(x => KeyboardServices.ShowKeyboard());
        }

        #region Properties

        /// <summary>
        /// Each layout setter raises change notification on every assignment, even when the new
        /// value equals the old one.
        /// </summary>
        public Thickness GridMargin
        {
            get => _gridMargin;
            set
            {
                _gridMargin = value;
                OnPropertyChanged(nameof(GridMargin));
            }
        }

        public Thickness ButtonMargin
        {
            get => _buttonMargin;
            set
            {
                _buttonMargin = value;
                OnPropertyChanged(nameof(ButtonMargin));
            }
        }

        public double SearchPanelHeight
        {
            get => _searchPanelHeight;
            set
            {
                _searchPanelHeight = value;
                OnPropertyChanged(nameof(SearchPanelHeight));
            }
        }

        /// <summary>
        /// Replaced as a whole collection by Loaded, so bindings are refreshed through the property
        /// notification rather than item-level changes.
        /// </summary>
        public ObservableCollection<ProductsView> Products
        {
            get => _products;
            set
            {
                _products = value;
                OnPropertyChanged(nameof(Products));
            }
        }
        #endregion

        public Task Loaded(object arg)
        {
            // BOM items without a product are skipped so that reading Product.HMID cannot hit a
            // null, and the result is a deferred query that is enumerated inside the product
            // filter below.
            var idList = _orderRepository.SelectedOrder.BomItems.Where(x => x.Product != null).Select(c => c.Product.HMID);

            // Leaves out products already attached to the order's BOM items and the order's own
            // product, then materialises the remaining matches into an observable collection for
            // binding.
            Products = _productsRepository
                .GetProductsQueryable(x => !idList.Contains(x.HMID) &&
                                           x.HMID != _orderRepository.SelectedOrder.ProductView.HMID)
                .ToObservableCollection();

            if (SettingsService.GetSettingWorkWithExternalKeyboard())
            {
                GridMargin = new Thickness(5);
            }
            else
            {
                // Without an external keyboard the grid keeps a 280-unit bottom margin and no top
                // margin, and the on-screen keyboard is opened right after.
                GridMargin = new Thickness
                {
                    Left = 5,
                    Right = 5,
                    Bottom = 280,
                    Top = 0
                };

                KeyboardServices.ShowKeyboard();
            }

            // Mouse mode uses a 50-high search panel and 3-unit button margins, while the other
            // mode uses 70 and margins of 25 horizontally and 20 vertically, giving larger
            // targets.
            if (SettingsService.GetSettingWorkWithMouse())
            {
                SearchPanelHeight = 50;
                ButtonMargin = new Thickness(3);
            }
            else
            {
                SearchPanelHeight = 70;
                ButtonMargin = new Thickness(25, 20, 25, 20);
            }

            // The work is synchronous, so a completed task is returned to satisfy the awaitable
            // command signature.
            return Task.CompletedTask;
        }

        private Task Unloaded(object arg)
        {
            // The keyboard is closed only when the service reports it open.
            if (KeyboardServices.IsKeyboardOpen)
            {
                KeyboardServices.CloseKeyboard(null);
            }

            return Task.CompletedTask;
        }

        private Task AddProduct(object arg)
        {
            // A null argument or one that is not a ProductsView is ignored without feedback.
            if (arg != null)
            {
                if (arg is ProductsView product)
                {
                    // Nothing happens unless an order is selected and the BOM repository allows
                    // this product's HMID to be attached to that order's ID.
                    if (_orderRepository.SelectedOrder != null && _bomRepository.CanAttachProductToOrderBom(_orderRepository.SelectedOrder.ID, product.HMID))
                    {
                        // The keyboard is closed without checking IsKeyboardOpen, before the
                        // attach dialog is shown for the same order and product.
                        KeyboardServices.CloseKeyboard(null);
                        _bomService.ShowAttachProductDialog(_orderRepository.SelectedOrder.ID, product.HMID);
                    }
                }
            }

            return Task.CompletedTask;
        }
    }
}
