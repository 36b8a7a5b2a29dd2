using System.Collections.ObjectModel;
using Sage.PL.Reports.Model.Bom;
using Sage.PL.Reports.Model.DTO;

namespace Sage.PL.Reports.Model
{
    /// <summary>
    /// What a stock document is made from: its kind, and the quantity, the BOM lines, the
    /// documents to correct or the trash, as the kind needs.
    /// </summary>
    public class MakeInventoryDocumentParam
    {
        /// <summary>
        /// Issue: the lines are the order's BOM items with their quantities to release.
        /// </summary>
        public MakeInventoryDocumentParam(StockDocKind stockDocKind)
        {
            StockDocKind = stockDocKind;
        }

        /// <summary>
        /// Receipt of product or of trash.
        /// </summary>
        public MakeInventoryDocumentParam(StockDocKind stockDocKind, decimal quantity)
            : this(stockDocKind)
        {
            Quantity = quantity;
        }

        /// <summary>
        /// Correction of a receipt document.
        /// </summary>
        public MakeInventoryDocumentParam(StockDocKind stockDocKind, decimal quantity, InventoryDocumentDTO document)
            : this(stockDocKind, quantity)
        {
            Document = document;
        }

        /// <summary>
        /// Return of issued materials: BOM items with their quantities to correct, and the issue
        /// documents they came from.
        /// </summary>
        public MakeInventoryDocumentParam(ObservableCollection<BomItem> bomItems, StockDocKind stockDocKind,
            ObservableCollection<InventoryDocumentDTO> documents)
            : this(stockDocKind)
        {
            BomItems = bomItems;
            Documents = documents;
        }

        public StockDocKind StockDocKind { get; }

        public decimal Quantity { get; }

        public InventoryDocumentDTO Document { get; }

        public ObservableCollection<BomItem> BomItems { get; }

        public ObservableCollection<InventoryDocumentDTO> Documents { get; }

        public bool IsTrashIncome { get; set; }

        public TrashItem TrashItem { get; set; }
    }
}
