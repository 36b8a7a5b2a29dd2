namespace Sage.PL.Reports.Model
{
    /// <summary>
    /// A header or a line of the panel's record of a stock document (MF.ProductionInventoryDoc).
    /// Lines point to their header by HeaderID; the stock document itself lives in the ERP
    /// (StockDocumentID, StockDocLineID).
    /// </summary>
    public class InventoryDocument
    {
        public int ID { get; set; }

        public int OrderID { get; set; }

        /// <summary>
        /// Short document type: RW (issue), PW (receipt), MM (transfer).
        /// </summary>
        public string DocType { get; set; }

        public StockDocKind? StockDocKind { get; set; }

        /// <summary>
        /// 100 when the stock document is approved (see InventoryDocumentStatus).
        /// </summary>
        public int Status { get; set; }

        public int? SiteID { get; set; }

        public int? DestSiteID { get; set; }

        public int? HeaderID { get; set; }

        public int? BomLineID { get; set; }

        public int? ItemID { get; set; }

        public int? TrashID { get; set; }

        /// <summary>
        /// The receipt line that this correction line corrects.
        /// </summary>
        public int? CorrectedDocumentID { get; set; }

        public int? StockDocumentID { get; set; }

        public int? StockDocLineID { get; set; }

        public int? TypeSerialNumbers { get; set; }

        public decimal? QTY { get; set; }

        public decimal? Price { get; set; }
    }
}
