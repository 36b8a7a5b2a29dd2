namespace Sage.PL.Reports.Model.Operations
{
    /// <summary>
    /// Operation of the operations catalogue (MF.ProductionOperation).
    /// </summary>
    public class Operation
    {
        public int Id { get; set; }

        /// <summary>
        /// Column Name.
        /// </summary>
        public string OperationName { get; set; }

        /// <summary>
        /// Column Code.
        /// </summary>
        public string OperationCode { get; set; }
    }
}
