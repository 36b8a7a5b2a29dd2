using Sage.PL.Reports.Common;
using Sage.PL.Reports.Model.ErpObjects;

namespace Sage.PL.Reports.Model
{
    /// <summary>
    /// Warehouse that receives the order's product (MF.ProductionSites).
    /// </summary>
    public class Site : NotifyPropertyChanged
    {
        private bool _isSelected;

        public int Id { get; set; }

        /// <summary>
        /// The warehouse's card in the ERP (column Code).
        /// </summary>
        public ErpSite KH { get; set; } = new ErpSite();

        public string Description { get; set; }

        /// <summary>
        /// Marks the warehouse chosen for the receipt; not stored.
        /// </summary>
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
