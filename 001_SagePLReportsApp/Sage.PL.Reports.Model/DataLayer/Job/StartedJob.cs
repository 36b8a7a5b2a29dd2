using System;
using Sage.PL.Reports.Model.Order;

namespace Sage.PL.Reports.Model.DataLayer.Job
{
    /// <summary>
    /// An operation a worker has started (MF.ProductionOrderStartedJob); stopping or finishing
    /// it records a FinishedJob.
    /// </summary>
    public class StartedJob
    {
        public int Id { get; set; }

        public int OrderID { get; set; }

        public int OrderOperationID { get; set; }

        public OrderOperation OrderOperation { get; set; }

        public int? PlannedJobID { get; set; }

        public PlannedJob PlannedJob { get; set; }

        public int WorkerID { get; set; }

        public int? MachineID { get; set; }

        public DateTime StartTime { get; set; }

        /// <summary>
        /// Column FinishedJobID.
        /// </summary>
        public int? FinishedJobId { get; set; }

        public FinishedJob FinishedJob { get; set; }
    }
}
