/*
 * Shared holder of the selected order and operation that every screen reads. Each setter calls
 * OnPropertyChanged on every assignment, even when the value is the same, and CleanerService
 * resets both values to null.
 */
using Sage.PL.Reports.Common;
using Sage.PL.Reports.Model.Order;
using Sage.PL.Reports.Services.Interfaces.Orders;

namespace Sage.PL.Reports.Services.Services.Orders
{
    /// <summary>
    /// Holds the selected order and operation for all screens.
    /// </summary>
    public class OrderRepository : NotifyPropertyChanged, IOrderRepository
    {
        private Order _selectedOrder;
        private OrderOperation _selectedOperation;

        public Order SelectedOrder
        {
            get => _selectedOrder;
            set
            {
                _selectedOrder = value;
                OnPropertyChanged();
            }
        }

        public OrderOperation SelectedOperation
        {
            get => _selectedOperation;
            set
            {
                _selectedOperation = value;
                OnPropertyChanged();
            }
        }
    }
}
