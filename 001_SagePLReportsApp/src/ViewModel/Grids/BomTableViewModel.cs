/*
 * Loads the selected order's bill-of-materials lines when the view appears and exposes them to the
 * grid through a fresh CollectionViewSource. The fetched items are stored back on the order held
 * by the order repository, so the grid and anything else reading that order see the same list.
 * Before publishing the list, it sets one Visibility flag per optional column from whether any
 * item has that field filled. It also numbers the items in LP. Unloading does nothing, so the last
 * loaded list and flags stay until the next load.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Sage.PL.Reports.App.Utils;
using Sage.PL.Reports.Common;
using Sage.PL.Reports.Common.AsyncCommand;
using Sage.PL.Reports.Common.Language.MainManager;
using Sage.PL.Reports.Services.Interfaces.Bom;
using Sage.PL.Reports.Services.Interfaces.Orders;

namespace Sage.PL.Reports.App.ViewModel.Grids
{
    public class BomTableViewModel: NotifyPropertyChanged, IViewModel
    {
        #region Fields

        private readonly IBomRepository _bomRepository;
        private readonly IOrderRepository _orderRepository;
        /// <summary>
        /// A new instance is created on every successful load, and the setter raises a change
        /// notification so bindings switch to it; before the first load with a selected order it is
        /// null.
        /// </summary>
        private CollectionViewSource _viewList;
        /// <summary>
        /// Unlike the other column flags this one has no initializer, so it starts at the enum
        /// default, Visible (0), while the others start Collapsed.
        /// </summary>
        private Visibility _operationsVisibility;
        private Visibility _receiptVisibility = Visibility.Collapsed;
        private Visibility _childOrderVisibility = Visibility.Collapsed;
        private Visibility _itemStatusVisiblity = Visibility.Collapsed;
        private Visibility _commentsVisibility = Visibility.Collapsed;

        #endregion

        #region Properties

        public ICommand LoadedCommand { get; set; }
        public ICommand UnloadedCommand { get; set; }
        public ILanguageManager LanguageManager { get; }
        public CollectionViewSource ViewList
        {
            get => _viewList;
            set
            {
                _viewList = value;
                OnPropertyChanged();
            }
        }

        public Visibility ReceiptVisibility
        {
            get => _receiptVisibility;
            set
            {
                _receiptVisibility = value;
                OnPropertyChanged();
            }
        }

        public Visibility ChildOrderVisibility
        {
            get => _childOrderVisibility;
            set
            {
                _childOrderVisibility = value;
                OnPropertyChanged();
            }
        }

        public Visibility ItemStatusVisibility
        {
            get => _itemStatusVisiblity;
            set
            {
                _itemStatusVisiblity = value;
                OnPropertyChanged();
            }
        }

        public Visibility CommentsVisibility
        {
            get => _commentsVisibility;
            set
            {
                _commentsVisibility = value;
                OnPropertyChanged();
            }
        }

        public Visibility OperationsVisibility
        {
            get => _operationsVisibility;
            set
            {
                _operationsVisibility = value;
                OnPropertyChanged();
            }
        }

        #endregion
        #region Constructor

        public BomTableViewModel(IBomRepository bomRepository, IOrderRepository orderRepository, ILanguageManager languageManager)
        {
            _bomRepository = bomRepository;
            _orderRepository = orderRepository;
            LanguageManager = languageManager;
            LoadedCommand = new AwaitableCommand(Loaded, false);
            UnloadedCommand = new AwaitableCommand(Unloaded, false);
        }
        
        #endregion

        #region Metods

        private Task Loaded(object arg)
        {
            // With no selected order nothing is fetched and every flag and ViewList keep their
            // previous values.
            if (_orderRepository.SelectedOrder == null)
            {
                return Task.CompletedTask;
            }
            // Overwrites whatever BomItems the order already held; all later steps read this
            // property, so it must be assigned first.
            _orderRepository.SelectedOrder.BomItems = _bomRepository.GetBomItems(_orderRepository.SelectedOrder.ID);

            // Each flag passes a not-null test on one field to IsAnyPropertyNotNull and maps the
            // bool to a Visibility through VisibilityConverter.Convert.
            ReceiptVisibility = VisibilityConverter.Convert(_orderRepository.SelectedOrder.BomItems.IsAnyPropertyNotNull(item => item.ReceiptName != null));
            ChildOrderVisibility = VisibilityConverter.Convert(_orderRepository.SelectedOrder.BomItems.IsAnyPropertyNotNull(item => item.ChildOrderDocNumber != null));
            ItemStatusVisibility = VisibilityConverter.Convert(_orderRepository.SelectedOrder.BomItems.IsAnyPropertyNotNull(item => item.Status != null));
            CommentsVisibility = VisibilityConverter.Convert(_orderRepository.SelectedOrder.BomItems.IsAnyPropertyNotNull(item => item.Comments != null));
            OperationsVisibility = VisibilityConverter.Convert(_orderRepository.SelectedOrder.BomItems.IsAnyPropertyNotNull(item => item.Operation != null));

            // LP follows enumeration order starting at 1: three items get 1, 2 and 3, and this
            // overwrites any LP values they already had.
            int counter = 1;
            foreach (var item in _orderRepository.SelectedOrder.BomItems)
            {
                item.LP = counter++;
            }

            ViewList = new CollectionViewSource();

            // OrderBy is deferred, so the sort runs when the view enumerates the source; because
            // LP was just assigned in enumeration order, the sorted order matches the fetched
            // order.
            ViewList.Source = _orderRepository.SelectedOrder.BomItems.OrderBy(x => x.LP);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Nothing is released here; the order keeps its BomItems and the view model keeps
        /// ViewList.
        /// </summary>
        private Task Unloaded(object arg)
        {
            return Task.CompletedTask;
        }

        #endregion
    }
}
