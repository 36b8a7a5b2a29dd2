using Sage.PL.Reports.Common;

namespace Sage.PL.Reports.Model.DTO
{
    /// <summary>
    /// A delivery on a document line, as the label screen lists it.
    /// </summary>
    public class DeliveryDTO : NotifyPropertyChanged
    {
        private bool _isSelected;

        public InventoryDocumentDTO Document { get; set; }

        public string DeliveryCode { get; set; }

        public decimal QTY { get; set; }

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
