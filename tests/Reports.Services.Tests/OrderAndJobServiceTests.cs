/*
 * Runs the work-card flow through the services the view models use, on a fresh test database per
 * test. Most tests log in as worker W1, select order ZP 1/2024 with its cutting operation and the
 * saw, and start the planned job. The started job is stored on the selected user, and the later
 * stop and lookups rely on it. The tests check job states, quantities, order status, predecessors
 * and permissions.
 */
using System.Linq;
using Sage.PL.Reports.Model;
using Sage.PL.Reports.Model.DataLayer.Job;
using Sage.PL.Reports.Model.Utils.Enum;
using Sage.PL.Reports.Services.Services;
using Sage.PL.Reports.Services.Services.Machines;
using Sage.PL.Reports.Services.Services.Orders;
using Sage.PL.Reports.Services.Services.User;
using Xunit;
using InventoryDocument = Sage.PL.Reports.Model.InventoryDocument;

namespace Reports.Services.Tests
{
    /// <summary>
    /// The work-card jobs through the services, as the view models call them.
    /// </summary>
    public class OrderAndJobServiceTests
    {
        /// <summary>
        /// Each test gets its own database, so started and stopped jobs do not carry over.
        /// </summary>
        private readonly TestDatabase _db = new TestDatabase();
        private readonly UserRepository _users;
        private readonly OrderRepository _orders = new OrderRepository();
        private readonly MachineCenterRepository _machines;
        private readonly OrderService _orderService;
        private readonly JobService _jobService;
        private readonly ReportServices _reportServices;

        public OrderAndJobServiceTests()
        {
            _users = new UserRepository(_db.Repository, _db.Dialogs, _db.Language);
            _machines = new MachineCenterRepository(_db.Repository);
            _orderService = new OrderService(_db.Repository, _db.Dialogs, _db.Language);
            _jobService = new JobService(_db.Repository, _users, _db.Language);
            // ReportServices reads the selected user, order, operation and machines from the
            // repositories it is given, so they must be set before a job starts.
            _reportServices = new ReportServices(_db.Repository, _orders, _users, _machines, _db.Dialogs, _db.Language);
        }

        /// <summary>
        /// Logged in as the first worker, the order and its cutting operation on the saw selected.
        /// </summary>
        private void SelectCuttingOnSaw()
        {
            _users.SelectedUser = _users.GetUsers().Single(u => u.Code == "W1");
            _users.SelectedUser.WorkerPermissions = _users.GetWorkerPermissions(_users.SelectedUser.ID);
            _orders.SelectedOrder = _orderService.FindOrderByDocNumber("ZP 1/2024");
            // The first operation is cutting, because operations load in sequence.
            _orders.SelectedOperation = _orders.SelectedOrder.OrderOperations.First();
            _machines.MachineCenters = _machines.GetMachineCenters();
            // Single expects the saw to be the only merged machine group.
            _machines.SelectedMergedMachines = _machines.MergedMachinesCollection.Single();
        }

        private StartedJob Start()
        {
            var job = _reportServices.TryStartOperation();
            // Kept on the user, so the later stop and lookups find the running job.
            _users.SelectedUser.StartedJob = job;
            return job;
        }

        [Fact]
        public void LogIn_ChecksThePasswordAndLoadsThePermissions()
        {
            // Only the repository and the users are needed for a login, so the other services are
            // null.
            var login = new LoginService(_db.Repository, _users, null, null, null);
            var worker = _users.GetUsers().Single(u => u.Code == "W1");

            Assert.True(login.Login(worker, "1234"));
            Assert.True(_users.GetWorkerPermissions(worker.ID).OperationReporting);
        }

        [Fact]
        public void FindOrder_LoadsTheOrderWithItsOperationsInSequenceAndItsWarehouse()
        {
            using (var context = _db.Context())
            {
                // The nested initializer sets Code on the KH object the new Site already holds.
                var site = context.Sites.Add(new Site { KH = { Code = "MAG" } });
                context.SaveChanges();
                // The order is linked after the first save, once the site has its Id.
                context.Orders.Find(_db.Order.ID).SiteID = site.Id;
                context.SaveChanges();
            }

            // Spaces around the number are ignored in the lookup.
            var order = _orderService.FindOrderByDocNumber(" ZP 1/2024 ");

            Assert.Equal("Table", order.ProductView.ItemName);
            Assert.Equal(new[] { "Cutting", "Welding" }, order.OrderOperations.Select(p => p.Operation.OperationName));
            // Each operation points back at the same loaded order instance.
            Assert.Same(order, order.OrderOperations[0].Order);
            Assert.Equal("MAG", order.SelectedSite.KH.Code);
            Assert.True(_orderService.CheckStatus(order).Item1);
            Assert.Single(_orderService.GetOrdersByTypeAndNumber(1, 1));
        }

        [Fact]
        public void StartOperation_StartsTheWorkersPlannedJobOnTheMachine()
        {
            SelectCuttingOnSaw();

            var job = Start();

            Assert.Equal(_db.PlannedJob.Id, job.PlannedJobID);
            Assert.Equal(OrderStatus.InProcess, _orders.SelectedOrder.OrderStatus);
            var machines = _machines.MergedMachinesCollection;
            _jobService.GetJobStatesOnMachinesInOperation(_db.Worker.ID, _db.Cutting.ID, machines);
            // The same job reads as Started for its own worker and as StartedOtherUser for another
            // worker.
            Assert.Equal(OperationState.Started, machines.Single().OperationState);
            _jobService.GetJobStatesOnMachinesInOperation(_db.OtherWorker.ID, _db.Cutting.ID, machines);
            Assert.Equal(OperationState.StartedOtherUser, machines.Single().OperationState);
            Assert.Equal("ZP 1/2024", _reportServices.GetLastUserOrderNumberForJob());
        }

        [Fact]
        public void StopAndFinish_RecordGoodAndScrapQuantity()
        {
            SelectCuttingOnSaw();
            Start();

            // The first stop records 3 good and 1 scrap without finishing, so the job is Stopped
            // and the operation is not finished.
            Assert.True(_reportServices.StopOperation(false, 3, 1).Item1);
            var stopped = _jobService.GetStartedJobWithWithFinshedJobAndPlanedJobById(_users.SelectedUser.StartedJob.Id);
            Assert.Equal(1m, stopped.FinishedJob.QTYRotten);
            Assert.Equal(JobStatus.Stopped, stopped.PlannedJob.JobStatus);
            Assert.False(_jobService.IsOperationFinished(_db.Cutting.ID));

            Start();
            // The finishing stop adds 5 good. Produced becomes 3 + 5 = 8, and scrap is not counted
            // in it.
            Assert.True(_reportServices.StopOperation(true, 5, 0).Item1);

            Assert.Equal(8m, _orders.SelectedOperation.QTYProduced);
            Assert.True(_jobService.IsOperationFinished(_db.Cutting.ID));
            using (var context = _db.Context())
            {
                Assert.Equal(JobStatus.Completed, context.PlannedJobs.Find(_db.PlannedJob.Id).JobStatus);
            }
        }

        [Fact]
        public void OwnOperations_ListTheWorkersJobsWithTheirStartedJob()
        {
            SelectCuttingOnSaw();
            var started = Start();

            // After filtering, the worker's list holds just the one cutting job.
            var jobs = _jobService.FiltrOperations(_jobService.GetUserOperations(_db.Worker.ID));
            var job = _jobService.GetUserOperationByPlannedJobId(jobs.Single().Id, _db.Worker.ID);

            Assert.Equal(JobStatus.Started, job.JobStatus);
            Assert.Equal(started.Id, job.StartedJob.Id);
            Assert.Equal("Cutting", job.OrderOperation.Operation.OperationName);
            // The job is loaded with its order and both of that order's operations.
            Assert.Equal(2, job.OrderOperation.Order.OrderOperations.Count);
            Assert.Equal(started.Id, _jobService.GetStartedJobWithWithFinshedJobAndPlanedJobByUser(_db.Worker.ID).Single().Id);
            // Another worker gets null for a job that is not theirs.
            Assert.Null(_jobService.GetUserOperationByPlannedJobId(job.Id, _db.OtherWorker.ID));
        }

        [Fact]
        public void OperationHistory_ListsTheOrdersJobReports()
        {
            SelectCuttingOnSaw();
            Start();
            _reportServices.StopOperation(false, 4, 0);

            var history = _jobService.CheckOrderHistory(_orders.SelectedOrder);

            Assert.Equal("Cutting", history.Single().OrderOperation.Operation.OperationName);
            Assert.Equal(4m, history.Single().QTYProduced);
        }

        [Fact]
        public void FinishOrder_CompletesAnOrderWithAReceiptAndNoRunningJob()
        {
            SelectCuttingOnSaw();
            Start();
            // A running job is listed as the operation followed by the worker's name in brackets,
            // and an order with no approved receipt is reported too.
            Assert.Contains("Cutting (Anna)", _orderService.CheckFinishedStartedJobExist(_db.Order.ID));
            Assert.NotEmpty(_orderService.CheckIncomDocExists(_db.Order.ID));
            _reportServices.StopOperation(true, 10, 0);
            using (var context = _db.Context())
            {
                context.InventoryDocuments.Add(new InventoryDocument
                {
                    OrderID = _db.Order.ID, DocType = "PW", StockDocKind = StockDocKind.InventoryReceipt,
                    Status = (int)InventoryDocumentStatus.Approved, QTY = 10
                });
                context.SaveChanges();
            }

            // After the finishing stop and an approved receipt of 10, neither check reports
            // anything, so the order can be finished.
            Assert.Empty(_orderService.CheckIncomDocExists(_db.Order.ID));
            Assert.Empty(_orderService.CheckFinishedStartedJobExist(_db.Order.ID));
            Assert.True(_orderService.FinishOrder(_orders.SelectedOrder));

            // Looked up by id, with no document number.
            Assert.Equal(OrderStatus.Completed, _orderService.GetOrder(null, _db.Order.ID).OrderStatus);
        }

        [Fact]
        public void OrderStatus_AClosedOrderRefusesWorkAndTellsTheWorker()
        {
            using (var context = _db.Context())
            {
                // A cancelled order is refused by the status check, which also puts the canceled
                // text into a dialog message.
                context.Orders.Find(_db.Order.ID).OrderStatus = OrderStatus.Cancelled;
                context.SaveChanges();
            }

            var order = _orderService.GetOrder("ZP 1/2024");

            Assert.False(_orderService.CheckStatus(order).Item1);
            Assert.Contains(_db.Language.CommonManager.Canceled, _db.Dialogs.Messages.Single());
            Assert.False(_orderService.FinishOrder(order));
        }

        [Fact]
        public void Predecessors_AreTheEarlierOperationsOfTheOrder()
        {
            // Item1 says whether predecessors exist, and Item2 lists their ids.
            var welding = _jobService.HasOperationPrecedesor(_db.Welding.ID);

            Assert.True(welding.Item1);
            Assert.Equal(new[] { _db.Cutting.ID }, welding.Item2);
            Assert.False(_jobService.IsOperationFinished(_db.Cutting.ID));
            Assert.False(_jobService.HasOperationPrecedesor(_db.Cutting.ID).Item1);
        }

        [Fact]
        public void CompletedFromTheOwnOperationsList_CountsAsFinishedForTheNextOperation()
        {
            // Completing the cutting job from the list marks it done, so welding's predecessor
            // then counts as finished.
            Assert.True(_jobService.CheckIsCompleted(_db.PlannedJob));

            Assert.True(_jobService.IsOperationFinished(_jobService.HasOperationPrecedesor(_db.Welding.ID).Item2.Single()));
        }

        [Fact]
        public void Permission_RefusedWithTheMessageOnlyWhenAsked()
        {
            _users.SelectedUser = _users.GetUsers().Single(u => u.Code == "W2");
            _users.SelectedUser.WorkerPermissions = _users.GetWorkerPermissions(_users.SelectedUser.ID);

            // Without the second argument the refusal shows no message. With true the NoPermission
            // text goes to the dialogs.
            Assert.False(_users.IsPermitted<bool>(p => p.OperationReporting));
            Assert.Empty(_db.Dialogs.Messages);
            Assert.False(_users.IsPermitted(p => p.FinishOrder, true));
            Assert.Equal(_db.Language.CommonManager.NoPermission, _db.Dialogs.Messages.Single());
        }

        [Fact]
        public void WrongPassword_IsRefused()
        {
            var login = new LoginService(_db.Repository, _users, null, null, null);

            Assert.False(login.Login(_users.GetUsers().Single(u => u.Code == "W1"), "4321"));
            // W2 is refused with the password that admits W1, so the password is checked per
            // worker.
            Assert.False(login.Login(_users.GetUsers().Single(u => u.Code == "W2"), "1234"));
        }
    }
}
