using Sage.PL.Reports.DAL.PMF;

namespace Sage.PL.Reports.Model.Bom
{
    /// <summary>
    /// Waste (trash) planned for a manufacturing order (MF.ProductionOrderTrash).
    /// </summary>
    public class TrashItem
    {
        public int Id { get; set; }

        /// <summary>
        /// Column OrderID.
        /// </summary>
        public int OrderId { get; set; }

        public int ItemID { get; set; }

        public ProductsView Product { get; set; }

        public string ItemUoM { get; set; }

        public decimal? QTYPlanned { get; set; }

        /// <summary>
        /// Warehouse the waste is received into (column DestSiteID).
        /// </summary>
        public int? DestSiteId { get; set; }

        /// <summary>
        /// Quantity already received; counted from the documents, not stored.
        /// </summary>
        public decimal TrashIncomeQuantity { get; set; }
    }
}
