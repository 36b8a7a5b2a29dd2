using System.Collections.Generic;
using System.Collections.ObjectModel;
using Sage.PL.Reports.Common;
using Sage.PL.Reports.DAL.PMF;
using Sage.PL.Reports.Model.ErpObjects;
using Sage.PL.Reports.Model.Order;

namespace Sage.PL.Reports.Model.Bom
{
    /// <summary>
    /// BOM line of a manufacturing order (MF.ProductionOrderBOM), with the stock and the
    /// quantities the issue and return screens work with (not stored).
    /// </summary>
    public class BomItem : NotifyPropertyChanged
    {
        private bool _isSelected;
        private double _quantityToRelease;
        private double _qtyToCorrection;
        private InventoryState.InventoryState _selectedInventory;
        private List<InventoryState.InventoryState> _inventoryStates = new List<InventoryState.InventoryState>();
        private ObservableCollection<Delivery> _deliveries = new ObservableCollection<Delivery>();
        private int _inventoryStatesGreaterThenZero;

        public int Id { get; set; }

        public int OrderID { get; set; }

        public int? ItemID { get; set; }

        public ProductsView Product { get; set; }

        public decimal? QTYPlanned { get; set; }

        public int? OrderOperationID { get; set; }

        /// <summary>
        /// The order operation the material is issued to.
        /// </summary>
        public OrderOperation Operation { get; set; }

        public string ReceiptName { get; set; }

        public string ChildOrderDocNumber { get; set; }

        public int? Status { get; set; }

        public string Comments { get; set; }

        /// <summary>
        /// Ordinal shown in the BOM table.
        /// </summary>
        public int LP { get; set; }

        public BomItemState BomItemState { get; set; }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                OnPropertyChanged();
            }
        }

        public double QuantityToRelease
        {
            get => _quantityToRelease;
            set
            {
                _quantityToRelease = value;
                OnPropertyChanged();
            }
        }

        public double QtyToCorrection
        {
            get => _qtyToCorrection;
            set
            {
                _qtyToCorrection = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Warehouse the line is issued from.
        /// </summary>
        public InventoryState.InventoryState SelectedInventory
        {
            get => _selectedInventory;
            set
            {
                _selectedInventory = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Stock of the product per warehouse.
        /// </summary>
        public List<InventoryState.InventoryState> InventoryStates
        {
            get => _inventoryStates;
            set
            {
                _inventoryStates = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Deliveries of the product in the selected warehouse.
        /// </summary>
        public ObservableCollection<Delivery> Deliveries
        {
            get => _deliveries;
            set
            {
                _deliveries = value;
                OnPropertyChanged();
            }
        }

        public int InventoryStatesGreaterThenZero
        {
            get => _inventoryStatesGreaterThenZero;
            set
            {
                _inventoryStatesGreaterThenZero = value;
                OnPropertyChanged();
            }
        }
    }
}
