/*
 * Reads and updates manufacturing orders, with each method using its own short-lived context from
 * the database repository. LoadOrder is the single full loader, used by GetOrder,
 * FindOrderByDocNumber and JobService. CheckIncomDocExists and CheckFinishedStartedJobExist return
 * an empty string on success, or otherwise a localised message. CheckStatus also shows its refusal
 * in a dialog and returns it in a tuple. FinishOrder and ChangeDueDate write to the stored row and
 * report success as a bool.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using Sage.PL.Reports.Common.Language.MainManager;
using Sage.PL.Reports.DAL.PMF.Context;
using Sage.PL.Reports.DialogBox.Interface;
using Sage.PL.Reports.Model;
using Sage.PL.Reports.Model.Bom;
using Sage.PL.Reports.Model.Order;
using Sage.PL.Reports.Model.Utils.Enum;
using Sage.PL.Reports.Services.Interfaces.Database;
using Sage.PL.Reports.Services.Interfaces.Orders;

namespace Sage.PL.Reports.Services.Services.Orders
{
    /// <summary>
    /// Manufacturing orders (MF.ProductionOrder) with their operations, waste and documents.
    /// </summary>
    public class OrderService : IOrderService
    {
        private readonly IDatabaseRepository _databaseRepository;
        private readonly IDialogService _dialogService;
        private readonly ILanguageManager _languageManager;

        public OrderService(IDatabaseRepository databaseRepository, IDialogService dialogService, ILanguageManager languageManager)
        {
            _databaseRepository = databaseRepository;
            _dialogService = dialogService;
            _languageManager = languageManager;
        }

        /// <summary>
        /// The order with everything the work card shows, its operations in sequence and each
        /// pointing back to it, and its own warehouse chosen for receipts; null when there is none.
        /// </summary>
        internal static Order LoadOrder(PMFContext context, Expression<Func<Order, bool>> which)
        {
            var order = context.Orders.AsNoTracking()
                .Include(o => o.ProductView)
                .Include(o => o.Receipt)
                .Include(o => o.OrderOperations.Select(p => p.Operation))
                .Include(o => o.OrderOperations.Select(p => p.Machine.MachineCenter))
                .Include(o => o.AdditionalFields.Select(f => f.AdditionalField))
                .FirstOrDefault(which);
            if (order != null)
            {
                // Sorted in memory because Include cannot order a child collection. The back
                // references let code that holds only an operation reach its order.
                order.OrderOperations.Sort((a, b) => a.Sequence.CompareTo(b.Sequence));
                order.OrderOperations.ForEach(p => p.Order = order);
                // The site is fetched by a separate query on SiteID; a missing site leaves
                // SelectedSite null.
                order.SelectedSite = context.Sites.AsNoTracking().FirstOrDefault(s => s.Id == order.SiteID);
            }

            return order;
        }

        public Order FindOrderByDocNumber(string docNumber)
        {
            // Surrounding spaces are trimmed before the lookup.
            return GetOrder(docNumber?.Trim());
        }

        /// <summary>
        /// Returns every order with this type and number, whatever its status, in DocNumber order,
        /// with only the product loaded.
        /// </summary>
        public IEnumerable<Order> GetOrdersByTypeAndNumber(int? orderType, int number)
        {
            using (var context = _databaseRepository.GetDbContext())
            {
                return context.Orders.AsNoTracking().Include(o => o.ProductView)
                    .Where(o => o.OrderType == orderType && o.Number == number)
                    .OrderBy(o => o.DocNumber).ToList();
            }
        }

        /// <summary>
        /// An orderId, when given, takes precedence and docNumber is ignored. Returns null when no
        /// order matches.
        /// </summary>
        public Order GetOrder(string docNumber, int? orderId = null)
        {
            using (var context = _databaseRepository.GetDbContext())
            {
                return orderId.HasValue
                    ? LoadOrder(context, o => o.ID == orderId.Value)
                    : LoadOrder(context, o => o.DocNumber == docNumber);
            }
        }

        /// <summary>
        /// Refreshes the status of the passed order from the database and returns (true, empty) for
        /// NotStarted, Opened and InProcess. Every other status, an unrecognised one or a null
        /// order shows a message and returns (false, message). E.g. a Closed order gives the
        /// OrderStatus text, a space, its DocNumber, a colon and the Closed text.
        /// </summary>
        public Tuple<bool, string> CheckStatus(Order order)
        {
            string reason;
            if (order == null)
            {
                reason = _languageManager.CommonManager.NoOrderSelected;
            }
            else
            {
                using (var context = _databaseRepository.GetDbContext())
                {
                    // If the row no longer exists, FirstOrDefault gives the enum's default value,
                    // which then goes through the switch like any other status.
                    order.OrderStatus = context.Orders.Where(o => o.ID == order.ID).Select(o => o.OrderStatus).FirstOrDefault();
                }

                switch (order.OrderStatus)
                {
                    case OrderStatus.NotStarted:
                    case OrderStatus.Opened:
                    case OrderStatus.InProcess:
                        return Tuple.Create(true, string.Empty);
                    case OrderStatus.Completed:
                        reason = _languageManager.CommonManager.FinishedOrder;
                        break;
                    case OrderStatus.Closed:
                        reason = _languageManager.CommonManager.Closed;
                        break;
                    case OrderStatus.Cancelled:
                        reason = _languageManager.CommonManager.Canceled;
                        break;
                    default:
                        reason = _languageManager.CommonManager.OrderStateIncorrect;
                        break;
                }

                // Only refusals for an existing order get this prefix; the no-order text is used
                // as it is.
                reason = _languageManager.CommonManager.OrderStatus + " " + order.DocNumber + ": " + reason;
            }

            _dialogService.ShowMessage(reason ?? string.Empty);
            return Tuple.Create(false, reason);
        }

        /// <summary>
        /// Returns false for a null date, a null order or a missing row. Otherwise the new date is
        /// saved to the stored row only, not to the passed order.
        /// </summary>
        public bool ChangeDueDate(DateTime? dueDate, Order order)
        {
            if (dueDate == null || order == null)
            {
                return false;
            }

            using (var context = _databaseRepository.GetDbContext())
            {
                var stored = context.Orders.Find(order.ID);
                if (stored == null)
                {
                    return false;
                }

                stored.DueDate = dueDate;
                context.SaveChanges();
                return true;
            }
        }

        /// <summary>
        /// Copies the stored planned and produced quantities onto the passed order, which must not
        /// be null. An order with no stored row is left unchanged.
        /// </summary>
        public void GetQtyProduced(Order order)
        {
            using (var context = _databaseRepository.GetDbContext())
            {
                var quantities = context.Orders.Where(o => o.ID == order.ID)
                    .Select(o => new { o.QTYPlanned, o.QtyProduced }).FirstOrDefault();
                if (quantities == null)
                {
                    return;
                }

                order.QTYPlanned = quantities.QTYPlanned;
                order.QtyProduced = quantities.QtyProduced;
            }
        }

        /// <summary>
        /// Returns an empty string when an approved inventory receipt exists for the order, and
        /// otherwise a message in the current language.
        /// </summary>
        public string CheckIncomDocExists(int orderId)
        {
            using (var context = _databaseRepository.GetDbContext())
            {
                // Status is compared as an int, so the enum value is converted before the query.
                var approved = (int)InventoryDocumentStatus.Approved;
                return context.InventoryDocuments.Any(d => d.OrderID == orderId && d.StockDocKind == StockDocKind.InventoryReceipt && d.Status == approved)
                    ? string.Empty
                    : _languageManager.Text("Zlecenie nie ma zatwierdzonego dokumentu przyjęcia wyrobu", "The order has no approved receipt document");
            }
        }

        /// <summary>
        /// Lists each started job of the order that has no finished job, oldest first, as
        /// "operation (worker)" lines under a heading; returns empty when there are none. The inner
        /// join to workers drops any job whose WorkerID matches no worker.
        /// </summary>
        public string CheckFinishedStartedJobExist(int orderId)
        {
            using (var context = _databaseRepository.GetDbContext())
            {
                var running = (from job in context.StartedJobs
                               join worker in context.Workers on job.WorkerID equals worker.ID
                               where job.OrderID == orderId && job.FinishedJobId == null
                               orderby job.StartTime
                               select new { job.OrderOperation.Operation.OperationName, worker.Name }).ToList();
                if (running.Count == 0)
                {
                    return string.Empty;
                }

                return _languageManager.Text("Operacje rozpoczęte i niezakończone", "Operations started and not finished") + ":\n"
                       + string.Join("\n", running.Select(r => r.OperationName + " (" + r.Name + ")"));
            }
        }

        /// <summary>
        /// Only an Opened or InProcess row is finished; NotStarted, like any other status, gives
        /// false. The passed order is set to Completed only after the save succeeds. A
        /// DataException gives false, and other exceptions are not caught here.
        /// </summary>
        public bool FinishOrder(Order order)
        {
            try
            {
                using (var context = _databaseRepository.GetDbContext())
                {
                    var stored = context.Orders.Find(order.ID);
                    if (stored == null || (stored.OrderStatus != OrderStatus.Opened && stored.OrderStatus != OrderStatus.InProcess))
                    {
                        return false;
                    }

                    stored.OrderStatus = OrderStatus.Completed;
                    context.SaveChanges();
                }
            }
            catch (DataException)
            {
                return false;
            }

            order.OrderStatus = OrderStatus.Completed;
            return true;
        }

        /// <summary>
        /// Returns each waste item of the order with its product, and with TrashIncomeQuantity set
        /// to the summed QTY of its inventory documents, or 0 when there are none. This runs one
        /// sum query per item.
        /// </summary>
        public List<TrashItem> GetOrderTrashes(int orderId)
        {
            using (var context = _databaseRepository.GetDbContext())
            {
                var trashes = context.Trashes.AsNoTracking().Include(t => t.Product).Where(t => t.OrderId == orderId).ToList();
                foreach (var trash in trashes)
                {
                    trash.TrashIncomeQuantity = context.InventoryDocuments.Where(d => d.TrashID == trash.Id)
                        .Sum(d => d.QTY) ?? 0;
                }

                return trashes;
            }
        }
    }
}
