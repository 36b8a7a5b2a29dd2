using System;
using Sage.PL.Reports.Model.Order;

namespace Sage.PL.Reports.Model.DataLayer.Job
{
    /// <summary>
    /// A worker's report of an operation when stopping (Finished false) or finishing it
    /// (MF.ProductionOrderJob); the order's operation history.
    /// </summary>
    public class FinishedJob
    {
        public int ID { get; set; }

        public int OrderID { get; set; }

        public int OrderOperationID { get; set; }

        public OrderOperation OrderOperation { get; set; }

        public int WorkerID { get; set; }

        public int? MachineID { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        public decimal QTYProduced { get; set; }

        public decimal QTYRotten { get; set; }

        public bool Finished { get; set; }

        /// <summary>
        /// The worker's note.
        /// </summary>
        public string Comments { get; set; }
    }
}
