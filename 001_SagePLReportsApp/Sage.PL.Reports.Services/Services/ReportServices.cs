/*
 * Records workers' production work: starting an operation adds a StartedJob, and stopping it
 * attaches a FinishedJob with the good and scrap quantities. The worker, operation and machine
 * come from the panel's current selections in the user, order and machine-center repositories.
 * Each method opens its own context and saves once, then copies any changed status or quantity
 * back onto the selected in-memory objects. StopOperation needs the selected user's StartedJob to
 * be set, while TryStartOperation only returns the job.
 */
using System;
using System.Data.Entity;
using System.Linq;
using Sage.PL.Reports.Common.Language.MainManager;
using Sage.PL.Reports.DialogBox.Interface;
using Sage.PL.Reports.Model;
using Sage.PL.Reports.Model.DataLayer.Job;
using Sage.PL.Reports.Services.Interfaces;
using Sage.PL.Reports.Services.Interfaces.Database;
using Sage.PL.Reports.Services.Interfaces.Machines;
using Sage.PL.Reports.Services.Interfaces.Orders;
using Sage.PL.Reports.Services.Interfaces.User;

namespace Sage.PL.Reports.Services.Services
{
    /// <summary>
    /// Starts, stops and finishes the selected operation for the logged-in worker.
    /// </summary>
    public class ReportServices : IReportServices
    {
        private readonly IDatabaseRepository _databaseRepository;
        private readonly IOrderRepository _orderRepository;
        private readonly IUserRepository _userRepository;
        private readonly IMachineCenterRepository _machineCenterRepository;
        private readonly IDialogService _dialogService;
        private readonly ILanguageManager _languageManager;

        public ReportServices(IDatabaseRepository databaseRepository, IOrderRepository orderRepository, IUserRepository userRepository,
            IMachineCenterRepository machineCenterRepository, IDialogService dialogService, ILanguageManager languageManager)
        {
            _databaseRepository = databaseRepository;
            _orderRepository = orderRepository;
            _userRepository = userRepository;
            _machineCenterRepository = machineCenterRepository;
            _dialogService = dialogService;
            _languageManager = languageManager;
        }

        public string GetLastUserOrderNumberForJob()
        {
            var user = _userRepository.SelectedUser;
            if (user == null)
            {
                return string.Empty;
            }

            using (var context = _databaseRepository.GetDbContext())
            {
                // Gives the order of the worker's most recently started job, whether finished or
                // not, or an empty string when the worker has no jobs.
                return (from job in context.StartedJobs
                        join order in context.Orders on job.OrderID equals order.ID
                        where job.WorkerID == user.ID
                        orderby job.StartTime descending
                        select order.DocNumber).FirstOrDefault() ?? string.Empty;
            }
        }

        public StartedJob TryStartOperation()
        {
            var user = _userRepository.SelectedUser;
            var operation = _orderRepository.SelectedOperation;
            if (user == null || operation == null)
            {
                return null;
            }

            // machineId stays null when no machine is selected, and then only started and planned
            // jobs without a machine match.
            var machineId = _machineCenterRepository.SelectedMergedMachines?.Machine?.ID;
            using (var context = _databaseRepository.GetDbContext())
            {
                var running = context.StartedJobs
                    .Where(j => j.OrderOperationID == operation.ID && j.MachineID == machineId && j.FinishedJobId == null).ToList();
                // Starting twice returns the worker's open job again rather than adding a second
                // one.
                var own = running.FirstOrDefault(j => j.WorkerID == user.ID);
                if (own != null)
                {
                    return own;
                }

                // One worker at a time on a machine.
                if (machineId != null && running.Count > 0)
                {
                    // Reached only when a machine is selected. With no machine, several workers
                    // can hold open jobs on the same operation.
                    _dialogService.ShowMessage(_languageManager.CommonManager.OperationStartedByOtherUserStatus ?? string.Empty);
                    return null;
                }

                // The worker's planned job for it, or a new one, so the start shows among the
                // worker's own operations.
                var plannedJob = context.PlannedJobs
                                     .Where(j => j.OperationID == operation.ID && j.WorkerID == user.ID && j.JobStatus != JobStatus.Completed)
                                     .Where(j => j.MachineID == machineId || j.MachineID == null)
                                     .OrderByDescending(j => j.MachineID).FirstOrDefault()
                                 ?? context.PlannedJobs.Add(new PlannedJob
                                 {
                                     OrderID = operation.OrderID,
                                     OperationID = operation.ID,
                                     WorkerID = user.ID,
                                     MachineID = machineId
                                 });
                // A found planned job and a new one are both marked started, and a new one is
                // saved together with the started job below. Completed planned jobs are never
                // reused, while Stopped ones are.
                plannedJob.JobStatus = JobStatus.Started;

                var order = context.Orders.Find(operation.OrderID);
                // Only NotStarted and Opened orders move to InProcess; any other status is kept.
                if (order != null && (order.OrderStatus == OrderStatus.NotStarted || order.OrderStatus == OrderStatus.Opened))
                {
                    order.OrderStatus = OrderStatus.InProcess;
                }

                // StartTime uses local time, and StopOperation copies it into the finished job.
                var startedJob = context.StartedJobs.Add(new StartedJob
                {
                    OrderID = operation.OrderID,
                    OrderOperationID = operation.ID,
                    PlannedJob = plannedJob,
                    WorkerID = user.ID,
                    MachineID = machineId,
                    StartTime = DateTime.Now
                });
                // One SaveChanges writes the planned job, the order status and the started job
                // together, so a failure stores none of them.
                context.SaveChanges();
                // The in-memory order is updated only after the save succeeds, and only when it is
                // the order just changed.
                if (order != null && _orderRepository.SelectedOrder?.ID == order.ID)
                {
                    _orderRepository.SelectedOrder.OrderStatus = order.OrderStatus;
                }

                return startedJob;
            }
        }

        public Tuple<bool, string> StopOperation(bool finish, double good, double scrap)
        {
            var user = _userRepository.SelectedUser;
            var notStarted = _languageManager.Text("Nie ma rozpoczętej operacji", "No operation has been started");
            // The job id comes from the worker object, so a stop needs a StartedJob set on the
            // selected user.
            if (user?.StartedJob == null)
            {
                return Tuple.Create(false, notStarted);
            }

            using (var context = _databaseRepository.GetDbContext())
            {
                // The job is reloaded with its operation and planned job, so their quantity and
                // status can be changed and saved in this same call.
                var startedJob = context.StartedJobs.Include(j => j.OrderOperation).Include(j => j.PlannedJob)
                    .FirstOrDefault(j => j.Id == user.StartedJob.Id);
                // A missing job, or one already linked to a FinishedJob, is reported as not
                // started, so a second stop cannot record the quantities twice.
                if (startedJob == null || startedJob.FinishedJobId != null)
                {
                    return Tuple.Create(false, notStarted);
                }

                // The (decimal) casts below throw OverflowException for NaN, infinity or a value
                // beyond decimal's range.
                startedJob.FinishedJob = new FinishedJob
                {
                    OrderID = startedJob.OrderID,
                    OrderOperationID = startedJob.OrderOperationID,
                    WorkerID = startedJob.WorkerID,
                    MachineID = startedJob.MachineID,
                    StartTime = startedJob.StartTime,
                    EndTime = DateTime.Now,
                    QTYProduced = (decimal)good,
                    QTYRotten = (decimal)scrap,
                    Finished = finish
                };
                // Only good pieces add up on the operation; scrap is kept on the finished job
                // alone. Example: 10 already produced plus good 4 gives 14, and a null count
                // starts from 0.
                startedJob.OrderOperation.QTYProduced = (startedJob.OrderOperation.QTYProduced ?? 0) + (decimal)good;
                if (startedJob.PlannedJob != null)
                {
                    // finish true completes the planned job. False marks it Stopped, which the
                    // start query can pick up again.
                    startedJob.PlannedJob.JobStatus = finish ? JobStatus.Completed : JobStatus.Stopped;
                    startedJob.PlannedJob.OperationCompleted = finish;
                }

                context.SaveChanges();

                if (_orderRepository.SelectedOperation?.ID == startedJob.OrderOperationID)
                {
                    _orderRepository.SelectedOperation.QTYProduced = startedJob.OrderOperation.QTYProduced;
                }

                // The worker keeps the reloaded job, which now carries its FinishedJob.
                user.StartedJob = startedJob;
                return Tuple.Create(true, string.Empty);
            }
        }
    }
}
