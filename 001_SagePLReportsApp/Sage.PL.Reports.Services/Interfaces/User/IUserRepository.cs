using System;
using System.Collections.Generic;

namespace Sage.PL.Reports.Services.Interfaces.User
{
    /// <summary>
    /// The workers of the selected database and the logged-in worker.
    /// </summary>
    public interface IUserRepository
    {
        Model.User.User SelectedUser { get; set; }

        IEnumerable<Model.User.User> GetUsers();

        /// <summary>
        /// The worker's permissions; all refused when the worker has none recorded.
        /// </summary>
        Model.WorkerPermissions.WorkerPermissions GetWorkerPermissions(int userId);

        /// <summary>
        /// Whether the logged-in worker has the permission; when refused and showMessage is set,
        /// the worker is told so.
        /// </summary>
        bool IsPermitted<T>(Func<Model.WorkerPermissions.WorkerPermissions, T> permission, bool showMessage = false);
    }
}
