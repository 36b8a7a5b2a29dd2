/*
 * Resets the shared selection state in the order, machine centre and user repositories so the work
 * card starts empty. CleanAll first clears the work card view and then, only when a user is
 * selected, that user's started job and operation list. CleanWorkCardView clears the order, then
 * the operation through CleanSelectedOperation, then the machine selection.
 */
using Sage.PL.Reports.Services.Interfaces;
using Sage.PL.Reports.Services.Interfaces.Machines;
using Sage.PL.Reports.Services.Interfaces.Orders;
using Sage.PL.Reports.Services.Interfaces.User;

namespace Sage.PL.Reports.Services.Services
{
    public class CleanerService : ICleanerService
    {
        private readonly IOrderRepository _orderRepository;
        private readonly IMachineCenterRepository _machineCenterRepository;
        private readonly IUserRepository _userRepository;

        public CleanerService(IOrderRepository orderRepository, IMachineCenterRepository machineCenterRepository, IUserRepository userRepository)
        {
            _orderRepository = orderRepository;
            _machineCenterRepository = machineCenterRepository;
            _userRepository = userRepository;
        }

        public void CleanAll()
        {
            CleanWorkCardView();
            if (_userRepository.SelectedUser != null)
            {
                _userRepository.SelectedUser.StartedJob = null;
                _userRepository.SelectedUser.UserOperations.Clear();
            }
        }

        public void CleanWorkCardView()
        {
            _orderRepository.SelectedOrder = null;
            CleanSelectedOperation();
            _machineCenterRepository.SelectedMergedMachines = null;
        }

        public void CleanSelectedOperation()
        {
            _orderRepository.SelectedOperation = null;
        }
    }
}
