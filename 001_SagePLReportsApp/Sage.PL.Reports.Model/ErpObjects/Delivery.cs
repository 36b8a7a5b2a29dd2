using Sage.PL.Reports.Common;

namespace Sage.PL.Reports.Model.ErpObjects
{
    /// <summary>
    /// A delivery (batch) of a product in a warehouse, from the ERP.
    /// </summary>
    public class Delivery : NotifyPropertyChanged
    {
        private bool _isSelected;
        private double _quantityToRelease;

        public string Code { get; set; }

        /// <summary>
        /// Quantity of the delivery in stock.
        /// </summary>
        public double ProductState { get; set; }

        public double QuantityToRelease
        {
            get => _quantityToRelease;
            set
            {
                _quantityToRelease = value;
                OnPropertyChanged();
            }
        }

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
