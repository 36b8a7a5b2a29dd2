/*
 * Answers questions about planned, started and finished jobs for the work card and the user's
 * own-operations list. Each method opens its own context from the database repository and disposes
 * it before returning, so results are materialised inside the using block. Every entity it returns
 * is read without change tracking. CheckIsCompleted and AddNoteToFinishedJob are the only writers:
 * each loads the stored row by key, copies values onto it and saves. AddNoteToFinishedJob takes
 * its input from the user repository's selected user rather than from a parameter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;
using Sage.PL.Reports.Common;
using Sage.PL.Reports.Common.Language.MainManager;
using Sage.PL.Reports.DAL.PMF.Context;
using Sage.PL.Reports.Model;
using Sage.PL.Reports.Model.DataLayer.Job;
using Sage.PL.Reports.Model.Interfaces;
using Sage.PL.Reports.Model.Order;
using Sage.PL.Reports.Services.Interfaces;
using Sage.PL.Reports.Services.Interfaces.Database;
using Sage.PL.Reports.Services.Interfaces.User;
using Sage.PL.Reports.Services.Services.Machines;
using Sage.PL.Reports.Services.Services.Orders;

namespace Sage.PL.Reports.Services.Services
{
    public class JobService : IJobService
    {
        private readonly IDatabaseRepository _databaseRepository;
        private readonly IUserRepository _userRepository;
        private readonly ILanguageManager _languageManager;

        public JobService(IDatabaseRepository databaseRepository, IUserRepository userRepository, ILanguageManager languageManager)
        {
            _databaseRepository = databaseRepository;
            _userRepository = userRepository;
            _languageManager = languageManager;
        }

        /// <summary>
        /// Two queries fetch the operation's open jobs: planned jobs that are not Completed, and
        /// starts without a finished job. Each machine is then classified in memory. Items that are
        /// not MergedMachines are skipped, and a null list does nothing.
        /// </summary>
        public void GetJobStatesOnMachinesInOperation(int userId, int orderOperationId, IEnumerable<INullViewItem> machines)
        {
            if (machines == null)
            {
                return;
            }

            List<PlannedJob> planned;
            List<StartedJob> running;
            using (var context = _databaseRepository.GetDbContext())
            {
                planned = context.PlannedJobs.AsNoTracking()
                    .Where(j => j.OperationID == orderOperationId && j.JobStatus != JobStatus.Completed).ToList();
                running = context.StartedJobs.AsNoTracking()
                    .Where(j => j.OrderOperationID == orderOperationId && j.FinishedJobId == null).ToList();
            }

            foreach (var merged in machines.OfType<MergedMachines>().ToList())
            {
                // For a centre item without a machine, machineId is null, so only jobs whose
                // MachineID is null can match it.
                var machineId = merged.Machine?.ID;
                var runningHere = running.Where(j => j.MachineID == machineId).ToList();
                var plannedHere = planned.Where(j => j.MachineID == machineId).ToList();
                var own = plannedHere.FirstOrDefault(j => j.WorkerID == userId);
                // Checks run from strongest to weakest: the user's running start, another worker's
                // running start, the user's own plan (Stopped, else Planned), another worker's
                // plan, and otherwise no state. E.g. if the user has a Stopped plan on this
                // machine but another worker is running on it, the result is StartedOtherUser.
                if (runningHere.Any(j => j.WorkerID == userId))
                {
                    merged.OperationState = OperationState.Started;
                }
                else if (runningHere.Count > 0)
                {
                    merged.OperationState = OperationState.StartedOtherUser;
                }
                else if (own != null)
                {
                    merged.OperationState = own.JobStatus == JobStatus.Stopped ? OperationState.Stopped : OperationState.Planned;
                }
                else if (plannedHere.Any(j => j.WorkerID != null))
                {
                    merged.OperationState = OperationState.ScheduledForAnotherEmployee;
                }
                else
                {
                    merged.OperationState = null;
                }
            }
        }

        /// <summary>
        /// Returns the ids of the same order's operations with a lower Sequence, in ascending
        /// order, together with whether there are any. An unknown id gives (false, empty). E.g. for
        /// sequences 10, 20 and 30, asking for the operation at 30 gives the ids at 10 and 20.
        /// </summary>
        public Tuple<bool, IEnumerable<int>> HasOperationPrecedesor(int orderOperationId)
        {
            using (var context = _databaseRepository.GetDbContext())
            {
                var operation = context.OrderOperations.Find(orderOperationId);
                var ids = operation == null
                    ? new List<int>()
                    : context.OrderOperations.Where(p => p.OrderID == operation.OrderID && p.Sequence < operation.Sequence)
                        .OrderBy(p => p.Sequence).Select(p => p.ID).ToList();
                return Tuple.Create(ids.Count > 0, (IEnumerable<int>)ids);
            }
        }

        public bool IsOperationFinished(int orderOperationId)
        {
            using (var context = _databaseRepository.GetDbContext())
            {
                // Finished by a job report, or completed from the own-operations list.
                return context.FinishedJobs.Any(j => j.OrderOperationID == orderOperationId && j.Finished)
                    || context.PlannedJobs.Any(j => j.OperationID == orderOperationId && j.JobStatus == JobStatus.Completed);
            }
        }

        /// <summary>
        /// Jobs come oldest start first, each with its operation definition. order must not be
        /// null, because its ID is read.
        /// </summary>
        public List<FinishedJob> CheckOrderHistory(Order order)
        {
            using (var context = _databaseRepository.GetDbContext())
            {
                return context.FinishedJobs.AsNoTracking().Include(j => j.OrderOperation.Operation)
                    .Where(j => j.OrderID == order.ID).OrderBy(j => j.StartTime).ToList();
            }
        }

        public StartedJob GetStartedJobWithWithFinshedJobAndPlanedJobById(int startedJobId)
        {
            using (var context = _databaseRepository.GetDbContext())
            {
                return StartedJobs(context).FirstOrDefault(j => j.Id == startedJobId);
            }
        }

        /// <summary>
        /// Includes the user's finished starts as well as the running ones.
        /// </summary>
        public IEnumerable<StartedJob> GetStartedJobWithWithFinshedJobAndPlanedJobByUser(int userId)
        {
            using (var context = _databaseRepository.GetDbContext())
            {
                // Latest first, so a planned job is matched with its last start.
                return StartedJobs(context).Where(j => j.WorkerID == userId).OrderByDescending(j => j.StartTime).ToList();
            }
        }

        /// <summary>
        /// Returns all of the user's planned jobs, whatever their status, with the order loaded so
        /// FiltrOperations can read its status later without a context.
        /// </summary>
        public ObservableCollection<PlannedJob> GetUserOperations(int userId)
        {
            using (var context = _databaseRepository.GetDbContext())
            {
                return context.PlannedJobs.AsNoTracking()
                    .Include(j => j.OrderOperation.Operation)
                    .Include(j => j.OrderOperation.Order.ProductView)
                    .Where(j => j.WorkerID == userId).OrderBy(j => j.Id).ToObservableCollection();
            }
        }

        /// <summary>
        /// Runs in memory and keeps jobs whose order is NotStarted, Opened or InProcess. A job with
        /// no loaded operation or order gives null in the chain, matches none of these statuses,
        /// and is dropped.
        /// </summary>
        public ICollection<PlannedJob> FiltrOperations(ObservableCollection<PlannedJob> plannedJobs)
        {
            return plannedJobs.Where(j => j.OrderOperation?.Order?.OrderStatus is OrderStatus.NotStarted or OrderStatus.Opened or OrderStatus.InProcess)
                .ToList();
        }

        /// <summary>
        /// Always yields a string: the whole operation's produced quantity against its planned
        /// quantity, the quantity produced through this planned job's finished starts, and a
        /// warning line when another worker has a running start on it. An unknown operation gives
        /// an empty string.
        /// </summary>
        public object GetStateOperationInfo(int orderOperationId, int userId, int plannedJobId)
        {
            using (var context = _databaseRepository.GetDbContext())
            {
                var operation = context.OrderOperations.Find(orderOperationId);
                if (operation == null)
                {
                    return string.Empty;
                }

                // The decimal? cast makes Sum give null instead of throwing when no rows match,
                // and ?? 0 turns that null into zero.
                var ownProduced = context.StartedJobs.Where(j => j.PlannedJobID == plannedJobId && j.FinishedJob != null)
                    .Sum(j => (decimal?)j.FinishedJob.QTYProduced) ?? 0;
                // The format 0.##### prints up to five decimals without trailing zeros, e.g. 3.000
                // prints as 3 and 12.50 prints as 12.5.
                var info = $"{_languageManager.CommonManager.ProducedQuantity}: {operation.QTYProduced ?? 0:0.#####} / {operation.QTYPlanned:0.#####}\n"
                           + $"{_languageManager.CommonManager.Produced}: {ownProduced:0.#####}";
                if (context.StartedJobs.Any(j => j.OrderOperationID == orderOperationId && j.FinishedJobId == null && j.WorkerID != userId))
                {
                    info += "\n" + _languageManager.CommonManager.OperationStartedByOtherUserStatus;
                }

                return info;
            }
        }

        /// <summary>
        /// Returns null when the planned job is missing or belongs to another worker. If its order
        /// cannot be loaded, OrderOperation ends up null.
        /// </summary>
        public PlannedJob GetUserOperationByPlannedJobId(int plannedJobId, int userId)
        {
            using (var context = _databaseRepository.GetDbContext())
            {
                var job = context.PlannedJobs.AsNoTracking().FirstOrDefault(j => j.Id == plannedJobId && j.WorkerID == userId);
                if (job == null)
                {
                    return null;
                }

                // The operation comes with its whole order, which the start of the work card checks.
                job.OrderOperation = OrderService.LoadOrder(context, o => o.ID == job.OrderID)?.OrderOperations
                    .FirstOrDefault(p => p.ID == job.OperationID);
                // Attaches the newest start that is not yet finished, or null when the job is not
                // running.
                job.StartedJob = context.StartedJobs.AsNoTracking().Where(j => j.PlannedJobID == plannedJobId && j.FinishedJobId == null)
                    .OrderByDescending(j => j.StartTime).FirstOrDefault();
                return job;
            }
        }

        public Machine GetMachineById(int machineId)
        {
            using (var context = _databaseRepository.GetDbContext())
            {
                return context.Machines.AsNoTracking().Include(m => m.MachineCenter).FirstOrDefault(m => m.ID == machineId);
            }
        }

        /// <summary>
        /// Only plannedJob.Id is used. The stored row is set to Completed with OperationCompleted
        /// and saved, and IsOperationFinished then counts it; the passed object itself is not
        /// changed. Returns false when the row is missing.
        /// </summary>
        public bool CheckIsCompleted(PlannedJob plannedJob)
        {
            using (var context = _databaseRepository.GetDbContext())
            {
                var stored = context.PlannedJobs.Find(plannedJob.Id);
                if (stored == null)
                {
                    return false;
                }

                stored.JobStatus = JobStatus.Completed;
                stored.OperationCompleted = true;
                context.SaveChanges();
                return true;
            }
        }

        /// <summary>
        /// Saves only the Comments of the selected user's finished job onto its stored row. Nothing
        /// happens when there is no selected user, started job or finished job, or when the row no
        /// longer exists.
        /// </summary>
        public void AddNoteToFinishedJob()
        {
            var finishedJob = _userRepository.SelectedUser?.StartedJob?.FinishedJob;
            if (finishedJob == null)
            {
                return;
            }

            using (var context = _databaseRepository.GetDbContext())
            {
                var stored = context.FinishedJobs.Find(finishedJob.ID);
                if (stored != null)
                {
                    stored.Comments = finishedJob.Comments;
                    context.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Shared untracked query with the finished job, planned job, operation definition and
        /// order included. Callers filter it and run it before the context is disposed.
        /// </summary>
        private static IQueryable<StartedJob> StartedJobs(PMFContext context)
        {
            return context.StartedJobs.AsNoTracking()
                .Include(j => j.FinishedJob)
                .Include(j => j.PlannedJob)
                .Include(j => j.OrderOperation.Operation)
                .Include(j => j.OrderOperation.Order);
        }
    }
}
