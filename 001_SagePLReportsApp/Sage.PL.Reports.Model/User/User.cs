using System.Collections.ObjectModel;
using Sage.PL.Reports.Model.DataLayer.Job;

namespace Sage.PL.Reports.Model.User
{
    /// <summary>
    /// Worker who logs in to the panel (MF.ProductionWorker).
    /// </summary>
    public class User
    {
        public int ID { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// The worker's user in the ERP.
        /// </summary>
        public int ERPUserID { get; set; }

        /// <summary>
        /// May use the panel.
        /// </summary>
        public bool? ReportActive { get; set; }

        /// <summary>
        /// Loaded at log-in; not a stored navigation.
        /// </summary>
        public WorkerPermissions.WorkerPermissions WorkerPermissions { get; set; }

        /// <summary>
        /// The job the worker is on; not a stored navigation.
        /// </summary>
        public StartedJob StartedJob { get; set; }

        public ObservableCollection<PlannedJob> UserOperations { get; } = new ObservableCollection<PlannedJob>();
    }
}
