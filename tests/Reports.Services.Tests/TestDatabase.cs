using System.Collections.Generic;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight.Messaging;
using Sage.PL.Reports.Common.Language.MainManager;
using Sage.PL.Reports.DAL.PMF;
using Sage.PL.Reports.DAL.PMF.Context;
using Sage.PL.Reports.DialogBox;
using Sage.PL.Reports.DialogBox.Enum;
using Sage.PL.Reports.DialogBox.Interface;
using Sage.PL.Reports.Model;
using Sage.PL.Reports.Model.DataLayer.Job;
using Sage.PL.Reports.Model.Operations;
using Sage.PL.Reports.Model.Order;
using Sage.PL.Reports.Model.User;
using Sage.PL.Reports.Model.WorkerPermissions;
using Sage.PL.Reports.Services.Services.Database;

// Effort makes its row types at run time, and Mono's type builder fails when two tests do so at once.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Reports.Services.Tests
{
    /// <summary>
    /// A firm database in memory (Effort) behind the panel's DatabaseRepository, seeded with one
    /// opened order of two operations (cutting on a saw, then welding), a worker with a password
    /// and permissions, a worker without either, and the first worker's planned cutting job.
    /// </summary>
    public sealed class TestDatabase
    {
        public TestDatabase()
        {
            Database = new Database("Test", Effort.DbConnectionFactory.CreateTransient()) { Initialized = true };
            Repository = new DatabaseRepository { Databases = new ObservableCollection<Database> { Database } };
            Repository.SetDbContext(Database);
            Language = new LanguageManager(new Messenger());

            using (var context = Context())
            {
                context.Database.CreateIfNotExists();
                var product = context.ProductsView.Add(new ProductsView { HMID = 1, ItemCode = "TBL", ItemName = "Table", UoM = "szt" });
                Center = context.MachineCenters.Add(new MachineCenter { Name = "Saws" });
                Machine = context.Machines.Add(new Machine { Name = "Saw 1", MachineCenter = Center });
                Order = context.Orders.Add(new Order
                {
                    DocNumber = "ZP 1/2024", Number = 1, OrderType = 1, OrderStatus = OrderStatus.Opened, ProductView = product,
                    ItemUoM = "szt", QTYPlanned = 10
                });
                Cutting = context.OrderOperations.Add(new OrderOperation
                {
                    Order = Order, Sequence = 1, QTYPlanned = 10, Machine = Machine, MachineCenterId = null,
                    Operation = new Operation { OperationName = "Cutting", OperationCode = "CUT" }
                });
                Welding = context.OrderOperations.Add(new OrderOperation
                {
                    Order = Order, Sequence = 2, QTYPlanned = 10,
                    Operation = new Operation { OperationName = "Welding", OperationCode = "WLD" }
                });
                Worker = context.Workers.Add(new User { Code = "W1", Name = "Anna", Password = "1234", ERPUserID = 1, ReportActive = true });
                OtherWorker = context.Workers.Add(new User { Code = "W2", Name = "Piotr", ERPUserID = 2, ReportActive = true });
                context.SaveChanges();

                context.WorkerPermissions.Add(new WorkerPermissions { WorkerID = Worker.ID, OperationReporting = true, FinishOrder = true });
                PlannedJob = context.PlannedJobs.Add(new PlannedJob
                {
                    OrderID = Order.ID, OperationID = Cutting.ID, WorkerID = Worker.ID, MachineID = Machine.ID, JobStatus = JobStatus.Planned
                });
                context.SaveChanges();
            }
        }

        public Database Database { get; }

        public DatabaseRepository Repository { get; }

        public LanguageManager Language { get; }

        public RecordingDialogService Dialogs { get; } = new RecordingDialogService();

        public MachineCenter Center { get; }

        public Machine Machine { get; }

        public Order Order { get; }

        public OrderOperation Cutting { get; }

        public OrderOperation Welding { get; }

        public User Worker { get; }

        public User OtherWorker { get; }

        public PlannedJob PlannedJob { get; }

        /// <summary>
        /// A new context on the database, for seeding and for reading back what a service wrote.
        /// </summary>
        public PMFContext Context() => Repository.GetDbContext();
    }

    /// <summary>
    /// Keeps the texts shown to the worker; every dialog is answered with the given result.
    /// </summary>
    public sealed class RecordingDialogService : IDialogService
    {
        public List<string> Messages { get; } = new List<string>();

        public DialogResult Answer { get; set; } = DialogResult.Yes;

        public bool IsDialogOpen => false;

        public void ShowMessage(string text) => Messages.Add(text);

        public void ShowMessage(DialogParams dialogParams) => Messages.Add(dialogParams.Text);

        public DialogResult ShowDialog(DialogParams dialogParams)
        {
            Messages.Add(dialogParams.Text);
            return Answer;
        }
    }
}
