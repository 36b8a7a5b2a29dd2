using System;

namespace Sage.PL.Reports.Model.User
{
    /// <summary>
    /// A panel session's lock in a firm database (MF.ProductionSysUserLock): which session
    /// (LockID) of which ERP user and worker holds the module, from which trading-application
    /// process, and when it last said so.
    /// </summary>
    public class SysUserLock
    {
        public int ID { get; set; }

        public Guid LockID { get; set; }

        public int ERPUserID { get; set; }

        public int? WorkerID { get; set; }

        public int? ProcessID { get; set; }

        public string ModuleCode { get; set; }

        public DateTime LastUpdate { get; set; }
    }
}
