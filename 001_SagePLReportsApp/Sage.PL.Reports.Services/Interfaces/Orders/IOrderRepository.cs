using Sage.PL.Reports.Model.Order;

namespace Sage.PL.Reports.Services.Interfaces.Orders
{
    /// <summary>
    /// The order and the operation the worker is on.
    /// </summary>
    public interface IOrderRepository
    {
        Order SelectedOrder { get; set; }

        OrderOperation SelectedOperation { get; set; }
    }
}
