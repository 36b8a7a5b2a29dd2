using System.Data.Entity;
using System.Linq;
using Sage.PL.Manufacturing.Common.GlobalIntegration;
using Sage.PL.Manufacturing.Core;
using Sage.PL.Reports.Services.Interfaces;
using Sage.PL.Reports.Services.Interfaces.Database;
using Sage.PL.Reports.Services.Interfaces.Navigation;
using Sage.PL.Reports.Services.Interfaces.User;

namespace Sage.PL.Reports.Services.Services.User
{
    /// <summary>
    /// Checks a worker's password against the database and logs the worker out.
    /// </summary>
    public class LoginService : ILoginService
    {
        private readonly IDatabaseRepository _databaseRepository;
        private readonly IUserRepository _userRepository;
        private readonly ICleanerService _cleanerService;
        private readonly INavigationService _navigationService;
        private readonly IViews _views;

        public LoginService(IDatabaseRepository databaseRepository, IUserRepository userRepository, ICleanerService cleanerService,
            INavigationService navigationService, IViews views)
        {
            _databaseRepository = databaseRepository;
            _userRepository = userRepository;
            _cleanerService = cleanerService;
            _navigationService = navigationService;
            _views = views;
        }

        public bool Login(Model.User.User user, string password)
        {
            if (user == null)
            {
                return false;
            }

            using (var context = _databaseRepository.GetDbContext())
            {
                // The stored password is read again, so a change since the list was loaded counts;
                // no password and an empty one are the same.
                var worker = context.Workers.AsNoTracking().FirstOrDefault(w => w.ID == user.ID);
                return worker != null && (worker.Password ?? string.Empty) == (password ?? string.Empty);
            }
        }

        public void Logout()
        {
            // This session's lock keeps no worker, as the login screen records it with no user.
            Globals.SysUserLockUpdate(_databaseRepository.SelectedDatabase?.DbConnection, 0, IntegrationService.AppSysLockId,
                null, IntegrationService.HMIProcessId);
            _cleanerService.CleanAll();
            _userRepository.SelectedUser = null;
            ShowLogin();
        }

        /// <summary>
        /// Apart from Logout, which then runs without the screens' WPF types where they cannot load (Mono).
        /// </summary>
        private void ShowLogin() => _navigationService.SelectedView = _views.Login;
    }
}
