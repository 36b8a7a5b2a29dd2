/*
 * Entity Framework 6 mapping of MF.ProductionSysUserLock, read and written over a connection the
 * caller supplies and keeps.
 */
using System;
using System.Data.Common;
using System.Data.Entity;

namespace Sage.PL.Manufacturing.Core.Data
{
    /// <summary>
    /// One panel session's row in MF.ProductionSysUserLock.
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

    /// <summary>
    /// Maps only the session-lock table, on a firm database connection it does not own.
    /// </summary>
    public class SysUserLockContext : DbContext
    {
        static SysUserLockContext()
        {
            // A null initializer stops Entity Framework from creating or checking the database;
            // the table must already exist.
            System.Data.Entity.Database.SetInitializer<SysUserLockContext>(null);
        }

        /// <summary>
        /// With false, disposing the context leaves the connection undisposed, so Globals can open
        /// one context per call on it.
        /// </summary>
        public SysUserLockContext(DbConnection connection)
            : base(connection, false)
        {
        }

        public DbSet<SysUserLock> SysUserLocks { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.HasDefaultSchema("MF");
            // SaveChanges rejects a null ModuleCode or one longer than 10 characters.
            modelBuilder.Entity<SysUserLock>().ToTable("ProductionSysUserLock")
                .Property(l => l.ModuleCode).IsRequired().HasMaxLength(10);
        }
    }
}
