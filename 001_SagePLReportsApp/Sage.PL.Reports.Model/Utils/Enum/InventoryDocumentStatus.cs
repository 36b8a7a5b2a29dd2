namespace Sage.PL.Reports.Model.Utils.Enum
{
    /// <summary>
    /// Values of InventoryDocument.Status.
    /// </summary>
    public enum InventoryDocumentStatus
    {
        /// <summary>
        /// Recorded by the panel; the stock document is not approved yet.
        /// </summary>
        Draft = 0,

        /// <summary>
        /// The stock document is approved in the ERP.
        /// </summary>
        Approved = 100
    }
}
