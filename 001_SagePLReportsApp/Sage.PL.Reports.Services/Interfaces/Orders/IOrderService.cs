using System;
using System.Collections.Generic;
using Sage.PL.Reports.Model.Bom;
using Sage.PL.Reports.Model.Order;

namespace Sage.PL.Reports.Services.Interfaces.Orders
{
    /// <summary>
    /// Manufacturing orders of the selected database.
    /// </summary>
    public interface IOrderService
    {
        /// <summary>
        /// The order with its product, operations and additional fields; null when not found.
        /// </summary>
        Order FindOrderByDocNumber(string docNumber);

        IEnumerable<Order> GetOrdersByTypeAndNumber(int? orderType, int number);

        /// <summary>
        /// By id when given, otherwise by document number.
        /// </summary>
        Order GetOrder(string docNumber, int? orderId = null);

        /// <summary>
        /// Reads the order's status again; Item1 is true when work may be reported on it (not
        /// started, opened, in process). Otherwise the worker is told why (Item2).
        /// </summary>
        Tuple<bool, string> CheckStatus(Order order);

        bool ChangeDueDate(DateTime? dueDate, Order order);

        /// <summary>
        /// Reads the order's planned and produced quantity again.
        /// </summary>
        void GetQtyProduced(Order order);

        /// <summary>
        /// Empty when the order has an approved receipt document, otherwise the reason.
        /// </summary>
        string CheckIncomDocExists(int orderId);

        /// <summary>
        /// Empty when every started job of the order is stopped or finished, otherwise the list
        /// of the running ones.
        /// </summary>
        string CheckFinishedStartedJobExist(int orderId);

        /// <summary>
        /// Marks a started order completed.
        /// </summary>
        bool FinishOrder(Order order);

        /// <summary>
        /// The order's planned waste with the quantity already received of each.
        /// </summary>
        List<TrashItem> GetOrderTrashes(int orderId);
    }
}
