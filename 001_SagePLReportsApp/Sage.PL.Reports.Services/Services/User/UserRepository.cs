/*
 * Reads workers and their permissions and keeps track of the selected worker, raising a change
 * notice each time it is set. Each read opens its own context and disposes it once the list is
 * built. IsPermitted checks a permission selector against the permissions already loaded on the
 * selected worker, not a fresh query, and can tell the worker when access is refused.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Sage.PL.Reports.Common;
using Sage.PL.Reports.Common.Language.MainManager;
using Sage.PL.Reports.DialogBox.Interface;
using Sage.PL.Reports.Services.Interfaces.Database;
using Sage.PL.Reports.Services.Interfaces.User;
using Permissions = Sage.PL.Reports.Model.WorkerPermissions.WorkerPermissions;
using Worker = Sage.PL.Reports.Model.User.User;

namespace Sage.PL.Reports.Services.Services.User
{
    /// <summary>
    /// Workers (MF.ProductionWorker) and their permissions (MF.ProductionWorkerPermissions).
    /// </summary>
    public class UserRepository : NotifyPropertyChanged, IUserRepository
    {
        private readonly IDatabaseRepository _databaseRepository;
        private readonly IDialogService _dialogService;
        private readonly ILanguageManager _languageManager;
        private Worker _selectedUser;

        public UserRepository(IDatabaseRepository databaseRepository, IDialogService dialogService, ILanguageManager languageManager)
        {
            _databaseRepository = databaseRepository;
            _dialogService = dialogService;
            _languageManager = languageManager;
        }

        public Worker SelectedUser
        {
            get => _selectedUser;
            set
            {
                _selectedUser = value;
                OnPropertyChanged();
            }
        }

        public IEnumerable<Worker> GetUsers()
        {
            using (var context = _databaseRepository.GetDbContext())
            {
                // ToList runs the query, sorted by name, before the context is disposed, so
                // callers get detached, untracked workers.
                return context.Workers.AsNoTracking().OrderBy(w => w.Name).ToList();
            }
        }

        public Permissions GetWorkerPermissions(int userId)
        {
            using (var context = _databaseRepository.GetDbContext())
            {
                // A worker with no permissions row gets a new permissions object carrying only the
                // id, so the result is never null.
                return context.WorkerPermissions.AsNoTracking().FirstOrDefault(p => p.WorkerID == userId)
                       ?? new Permissions { WorkerID = userId };
            }
        }

        public bool IsPermitted<T>(Func<Permissions, T> permission, bool showMessage = false)
        {
            var permissions = SelectedUser?.WorkerPermissions;
            // Grants only when the selector returns a boolean true. A missing user, missing
            // permissions or a non-bool result all fall through to false.
            if (permissions != null && permission(permissions) is bool permitted && permitted)
            {
                return true;
            }

            if (showMessage)
            {
                _dialogService.ShowMessage(_languageManager.CommonManager.NoPermission ?? string.Empty);
            }

            return false;
        }
    }
}
