/*
 * Plain flags, one per panel function; IUserRepository.IsPermitted takes a selector such as p =>
 * p.InventoryIssue to read one of them for the logged-in worker.
 */
namespace Sage.PL.Reports.Model.WorkerPermissions
{
    /// <summary>
    /// What a worker may do in the panel (MF.ProductionWorkerPermissions, one row per worker).
    /// </summary>
    public class WorkerPermissions
    {
        public int ID { get; set; }

        /// <summary>
        /// Links the row to its worker; ID is the row's own key, so the two values differ.
        /// </summary>
        public int WorkerID { get; set; }

        public bool OperationReporting { get; set; }

        public bool FinishOrder { get; set; }

        public bool InventoryIssue { get; set; }

        public bool InventoryIssueCorrection { get; set; }

        public bool InventoryIncome { get; set; }

        public bool InventoryIncomeCorrection { get; set; }

        public bool IncomeInventoryChange { get; set; }

        public bool IssueInventoryChange { get; set; }

        public bool InventoryTrash { get; set; }

        public bool BomTable { get; set; }

        public bool AttachProductToBom { get; set; }

        public bool AttachmentPrinting { get; set; }

        public bool ProductLabelPrinting { get; set; }
    }
}
