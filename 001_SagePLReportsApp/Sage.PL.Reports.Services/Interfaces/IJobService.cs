using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Sage.PL.Reports.Model;
using Sage.PL.Reports.Model.DataLayer.Job;
using Sage.PL.Reports.Model.Interfaces;
using Sage.PL.Reports.Model.Order;

namespace Sage.PL.Reports.Services.Interfaces
{
    /// <summary>
    /// Planned, started and finished jobs of the workers (MF.ProductionOrderPlannedJob,
    /// ProductionOrderStartedJob, ProductionOrderJob).
    /// </summary>
    public interface IJobService
    {
        /// <summary>
        /// Sets OperationState of each listed machine for the order operation, as the worker sees
        /// it; the "none" entry and other items are left alone.
        /// </summary>
        void GetJobStatesOnMachinesInOperation(int userId, int orderOperationId, IEnumerable<INullViewItem> machines);

        /// <summary>
        /// The operations of the same order that come before it (lower sequence).
        /// </summary>
        Tuple<bool, IEnumerable<int>> HasOperationPrecedesor(int orderOperationId);

        /// <summary>
        /// True once a job on the order operation was reported finished.
        /// </summary>
        bool IsOperationFinished(int orderOperationId);

        /// <summary>
        /// The order's job reports, oldest first.
        /// </summary>
        List<FinishedJob> CheckOrderHistory(Order order);

        StartedJob GetStartedJobWithWithFinshedJobAndPlanedJobById(int startedJobId);

        IEnumerable<StartedJob> GetStartedJobWithWithFinshedJobAndPlanedJobByUser(int userId);

        ObservableCollection<PlannedJob> GetUserOperations(int userId);

        /// <summary>
        /// Keeps the jobs whose order may still be worked on (not started, opened, in process).
        /// </summary>
        ICollection<PlannedJob> FiltrOperations(ObservableCollection<PlannedJob> plannedJobs);

        /// <summary>
        /// The operation's produced and planned quantity as a text for the job's card.
        /// </summary>
        object GetStateOperationInfo(int orderOperationId, int userId, int plannedJobId);

        /// <summary>
        /// The worker's planned job read again, with its running started job; null when it is no
        /// longer the worker's.
        /// </summary>
        PlannedJob GetUserOperationByPlannedJobId(int plannedJobId, int userId);

        Machine GetMachineById(int machineId);

        /// <summary>
        /// Marks the planned job completed.
        /// </summary>
        bool CheckIsCompleted(PlannedJob plannedJob);

        /// <summary>
        /// Saves the note (Comments) of the logged-in worker's last job report.
        /// </summary>
        void AddNoteToFinishedJob();
    }
}
