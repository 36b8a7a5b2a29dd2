/*
 * Reads the logged-in worker's id and reloads that worker's permissions through the user
 * repository.
 */
using Sage.PL.Reports.Services.Interfaces.User;

namespace Sage.PL.Reports.Services.Services.User
{
    /// <summary>
    /// The logged-in panel worker's id and permissions.
    /// </summary>
    public class UserPermissionService : IUserPermissionService
    {
        private readonly IUserRepository _userRepository;

        public UserPermissionService(IUserRepository userRepository)
        {
            _userRepository = userRepository;
        }

        public int? GetPmfUserId()
        {
            return _userRepository.SelectedUser?.ID;
        }

        public void SetUserPermissions(int? pmfUserId)
        {
            // Nothing changes when the id is null or belongs to someone other than the selected
            // worker.
            if (pmfUserId.HasValue && _userRepository.SelectedUser?.ID == pmfUserId)
            {
                _userRepository.SelectedUser.WorkerPermissions = _userRepository.GetWorkerPermissions(pmfUserId.Value);
            }
        }
    }
}
