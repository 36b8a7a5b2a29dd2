using Sage.PL.Reports.Model.Operations;

namespace Sage.PL.Reports.Model.Order
{
    /// <summary>
    /// Operation of a manufacturing order (MF.ProductionOrderOperation).
    /// </summary>
    public class OrderOperation
    {
        public int ID { get; set; }

        public int OrderID { get; set; }

        public Order Order { get; set; }

        /// <summary>
        /// Column OperationID.
        /// </summary>
        public int OperationId { get; set; }

        public Operation Operation { get; set; }

        /// <summary>
        /// Position of the operation in the order; operations with a lower value precede it.
        /// </summary>
        public int Sequence { get; set; }

        public decimal? QTYPlanned { get; set; }

        public decimal? QTYProduced { get; set; }

        public string LineComment { get; set; }

        /// <summary>
        /// Column MachineCenterID.
        /// </summary>
        public int? MachineCenterId { get; set; }

        public int? MachineID { get; set; }

        public Machine Machine { get; set; }
    }
}
