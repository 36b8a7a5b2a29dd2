/*
 * Holds one inventory-document line for the correction and label screens: its ERP stock-document
 * ids, quantities and the deliveries listed under it. Only QtyAfterCorrection, IsSelected and
 * Deliveries notify bound views when set; a change to any other property is not signalled.
 */
using System.Collections.ObjectModel;
using Sage.PL.Reports.Common;

namespace Sage.PL.Reports.Model.DTO
{
    /// <summary>
    /// A line of an inventory document as the correction and label screens list it.
    /// </summary>
    public class InventoryDocumentDTO : NotifyPropertyChanged
    {
        private bool _isSelected;
        private decimal? _qtyAfterCorrection;
        /// <summary>
        /// Starts as an empty collection, so Deliveries can be read or added to without a null
        /// check unless a caller assigns null.
        /// </summary>
        private ObservableCollection<DeliveryDTO> _deliveries = new ObservableCollection<DeliveryDTO>();

        /// <summary>
        /// InventoryDocument.ID of the line.
        /// </summary>
        public int ID { get; set; }

        public int? StockDocumentID { get; set; }

        public int StockDocLineID { get; set; }

        public int? BomLineID { get; set; }

        public int? TrashLine { get; set; }

        public bool IsCorrection { get; set; }

        public decimal? QTY { get; set; }

        public decimal? QtyAfterCorrection
        {
            get => _qtyAfterCorrection;
            set
            {
                _qtyAfterCorrection = value;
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

        /// <summary>
        /// Assigning a new collection notifies through this property; adding or removing deliveries
        /// is signalled by the ObservableCollection itself.
        /// </summary>
        public ObservableCollection<DeliveryDTO> Deliveries
        {
            get => _deliveries;
            set
            {
                _deliveries = value;
                OnPropertyChanged();
            }
        }
    }
}
