using System;
using System.Collections.Generic;
using Sage.PL.Reports.Common;
using Sage.PL.Reports.DAL.PMF;
using Sage.PL.Reports.Model.Bom;
using Sage.PL.Reports.Model.DataLayer.Job;

namespace Sage.PL.Reports.Model.Order
{
    /// <summary>
    /// Manufacturing order (MF.ProductionOrder).
    /// </summary>
    public class Order : NotifyPropertyChanged
    {
        private decimal? _qtyPlanned;
        private decimal? _qtyProduced;
        private DateTime? _dueDate;
        private Site _selectedSite;

        public int ID { get; set; }

        public string DocNumber { get; set; }

        /// <summary>
        /// Number of the order within its type.
        /// </summary>
        public int Number { get; set; }

        /// <summary>
        /// Id of the order type (column OrderTypeID).
        /// </summary>
        public int? OrderType { get; set; }

        /// <summary>
        /// Column Status.
        /// </summary>
        public OrderStatus? OrderStatus { get; set; }

        public int ItemID { get; set; }

        public ProductsView ProductView { get; set; }

        public string ItemUoM { get; set; }

        public decimal? QTYPlanned
        {
            get => _qtyPlanned;
            set
            {
                _qtyPlanned = value;
                OnPropertyChanged();
            }
        }

        public decimal? QtyProduced
        {
            get => _qtyProduced;
            set
            {
                _qtyProduced = value;
                OnPropertyChanged();
            }
        }

        public DateTime? DueDate
        {
            get => _dueDate;
            set
            {
                _dueDate = value;
                OnPropertyChanged();
            }
        }

        public string Comments { get; set; }

        public int? ReceiptID { get; set; }

        public Receipt Receipt { get; set; }

        /// <summary>
        /// The order's receiving warehouse.
        /// </summary>
        public int? SiteID { get; set; }

        /// <summary>
        /// Warehouse chosen for the next receipt; not stored (the order keeps SiteID).
        /// </summary>
        public Site SelectedSite
        {
            get => _selectedSite;
            set
            {
                _selectedSite = value;
                OnPropertyChanged();
            }
        }

        public List<OrderOperation> OrderOperations { get; set; } = new List<OrderOperation>();

        public List<OrderAdditionalField> AdditionalFields { get; set; } = new List<OrderAdditionalField>();

        /// <summary>
        /// The order's job reports, loaded on request; not stored with the order.
        /// </summary>
        public List<FinishedJob> OperationHistory { get; set; }

        /// <summary>
        /// BOM lines loaded for the screens (with their stock); not a stored navigation, so the
        /// screens' placeholder line is never saved.
        /// </summary>
        public List<BomItem> BomItems { get; set; }
    }
}
