using Sage.PL.Reports.Common;

namespace Sage.PL.Reports.Model.InventoryState
{
    /// <summary>
    /// Stock of a BOM line's product in one warehouse (from the ERP).
    /// </summary>
    public class InventoryState : NotifyPropertyChanged
    {
        private bool _isSelected;

        /// <summary>
        /// Warehouse id.
        /// </summary>
        public int InventoryID { get; set; }

        /// <summary>
        /// Warehouse code.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Quantity in stock.
        /// </summary>
        public double State { get; set; }

        /// <summary>
        /// Quantity already issued from this warehouse to the order's line.
        /// </summary>
        public double QtyCollected { get; set; }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                OnPropertyChanged();
            }
        }
    }
}
