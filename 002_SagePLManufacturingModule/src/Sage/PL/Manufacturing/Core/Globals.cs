using System;
using System.Data.Common;
using System.Linq;
using System.Threading.Tasks;
using Sage.PL.Manufacturing.Common.GlobalIntegration;
using Sage.PL.Manufacturing.Core.Data;
using Sage.PL.Manufacturing.Module;

namespace Sage.PL.Manufacturing.Core
{
    /// <summary>
    /// Session locks of the panel in a firm database (MF.ProductionSysUserLock) and the trading
    /// application's processes.
    /// </summary>
    public static class Globals
    {
        /// <summary>
        /// Ends every trading-application process but the one this session drives.
        /// </summary>
        public static Task KillAllUnUseProcess()
        {
            return Task.Run(() =>
            {
                foreach (var processId in TradingApp.Application.RunningProcessIds.Where(p => p != IntegrationService.HMIProcessId))
                {
                    TradingApp.Application.Kill(processId);
                }
            });
        }

        /// <summary>
        /// Takes or refreshes the lock of session <paramref name="lockId"/> for the ERP user and worker.
        /// </summary>
        public static void SysUserLockUpdate(DbConnection connection, int erpUserId, Guid lockId, int? workerId, int processId)
        {
            if (connection != null)
            {
                SaveLock(connection, lockId, Defs.ModuleCode, erpUserId, workerId, processId);
            }
        }

        /// <summary>
        /// Describes the other sessions that hold the same worker or ERP user in the module, one a
        /// line; empty when none does.
        /// </summary>
        public static string SysUserLockValidate(DbConnection connection, Guid lockId, string moduleCode, int erpUserId, int? workerId)
        {
            if (connection == null)
            {
                return string.Empty;
            }

            using (var context = new SysUserLockContext(connection))
            {
                var holders = context.SysUserLocks
                    .Where(l => l.LockID != lockId && l.ModuleCode == moduleCode
                        && ((workerId != null && l.WorkerID == workerId) || (erpUserId != 0 && l.ERPUserID == erpUserId)))
                    .OrderBy(l => l.LastUpdate)
                    .ToList();

                return string.Join(Environment.NewLine, holders.Select(l =>
                    $"Użytkownik ERP {l.ERPUserID}, pracownik {l.WorkerID}, proces {l.ProcessID}, od {l.LastUpdate:yyyy-MM-dd HH:mm:ss}"));
            }
        }

        /// <summary>
        /// The keep-alive ping: refreshes this session's lock and answers whether the trading
        /// application is up. False when either fails.
        /// </summary>
        public static bool SysUserLockCheck(DbConnection connection, string moduleCode, int erpUserId, int? workerId, bool hmfVisible)
        {
            var integrationAlive = IntegrationService.PingHmf(hmfVisible);
            if (connection == null)
            {
                return false;
            }

            try
            {
                SaveLock(connection, IntegrationService.AppSysLockId, moduleCode, erpUserId, workerId, IntegrationService.HMIProcessId);
            }
            catch (Exception)
            {
                return false;
            }

            return integrationAlive;
        }

        /// <summary>
        /// Releases the lock of session <paramref name="lockId"/>.
        /// </summary>
        public static void SysUserUnLock(DbConnection connection, Guid lockId)
        {
            using (var context = new SysUserLockContext(connection))
            {
                context.SysUserLocks.RemoveRange(context.SysUserLocks.Where(l => l.LockID == lockId));
                context.SaveChanges();
            }
        }

        private static void SaveLock(DbConnection connection, Guid lockId, string moduleCode, int erpUserId, int? workerId, int processId)
        {
            using (var context = new SysUserLockContext(connection))
            {
                var sysUserLock = context.SysUserLocks.FirstOrDefault(l => l.LockID == lockId);
                if (sysUserLock == null)
                {
                    sysUserLock = context.SysUserLocks.Add(new SysUserLock { LockID = lockId });
                }

                sysUserLock.ModuleCode = moduleCode;
                sysUserLock.ERPUserID = erpUserId;
                sysUserLock.WorkerID = workerId;
                sysUserLock.ProcessID = processId == 0 ? (int?)null : processId;
                sysUserLock.LastUpdate = DateTime.Now;
                context.SaveChanges();
            }
        }
    }
}
