/*
 * Tests the session locks kept by Globals on the in-memory firm database. SysUserLockUpdate writes
 * a session's lock row, SysUserLockValidate returns a text naming the locks that clash with a
 * session (empty when none do), SysUserUnLock drops a session's lock, and SysUserLockCheck
 * refreshes the lock and answers whether the trading app runs. xUnit builds a new class instance
 * per test, so each test gets its own database and two fresh session ids.
 * IntegrationService.AppSysLockId is static and is set by some tests before the calls under test.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Sage.PL.Manufacturing.Common.GlobalIntegration;
using Sage.PL.Manufacturing.Core;
using Sage.PL.Manufacturing.Module;
using Sage.PL.Reports.Services.Services;
using Sage.PL.Reports.Services.Services.Machines;
using Sage.PL.Reports.Services.Services.Orders;
using Sage.PL.Reports.Services.Services.User;
using Xunit;

namespace Reports.Services.Tests
{
    /// <summary>
    /// The panel's session locks (log-in, the keep-alive ping, exit) and the trading application
    /// they watch, on the firm database that the panel's context has built.
    /// </summary>
    public class SessionLockTests
    {
        private readonly TestDatabase _db = new TestDatabase();
        /// <summary>
        /// Two distinct lock ids let one test play two sessions against the same worker.
        /// </summary>
        private readonly Guid _sessionA = Guid.NewGuid();
        private readonly Guid _sessionB = Guid.NewGuid();

        private System.Data.Common.DbConnection Connection => _db.Database.DbConnection;

        [Fact]
        public void LockUpdate_AtLogin_TakesTheSessionLockForTheWorker()
        {
            // ERP user 1, session A, the seeded worker and process id 1234, all read back below.
            Globals.SysUserLockUpdate(Connection, 1, _sessionA, _db.Worker.ID, 1234);

            using (var context = _db.Context())
            {
                // Single also proves that exactly one lock row was written.
                var sysUserLock = context.SysUserLocks.Single();
                Assert.Equal(_sessionA, sysUserLock.LockID);
                Assert.Equal(1, sysUserLock.ERPUserID);
                Assert.Equal(_db.Worker.ID, sysUserLock.WorkerID);
                Assert.Equal(1234, sysUserLock.ProcessID);
                Assert.Equal(Defs.ModuleCode, sysUserLock.ModuleCode);
            }
        }

        [Fact]
        public void LockValidate_WorkerHeldByAnotherSession_TellsWhoHoldsIt()
        {
            Globals.SysUserLockUpdate(Connection, 1, _sessionA, _db.Worker.ID, 1234);
            // Session B takes the same worker while A still holds it.
            Globals.SysUserLockUpdate(Connection, 1, _sessionB, _db.Worker.ID, 0);

            var holders = Globals.SysUserLockValidate(Connection, _sessionB, Defs.ModuleCode, 1, _db.Worker.ID);

            // Holders come back as text in this format, e.g. "Użytkownik ERP 1, pracownik <worker
            // id>, proces 1234".
            Assert.Contains($"Użytkownik ERP 1, pracownik {_db.Worker.ID}, proces 1234", holders);
        }

        [Fact]
        public void UnLock_AtExit_FreesTheWorkerForTheOtherSession()
        {
            Globals.SysUserLockUpdate(Connection, 1, _sessionA, _db.Worker.ID, 0);
            Globals.SysUserLockUpdate(Connection, 1, _sessionB, _db.Worker.ID, 0);

            // Only A's row is removed, so B's validation afterwards finds nothing.
            Globals.SysUserUnLock(Connection, _sessionA);

            Assert.Equal(string.Empty, Globals.SysUserLockValidate(Connection, _sessionB, Defs.ModuleCode, 1, _db.Worker.ID));
        }

        [Fact]
        public void Logout_FreesTheWorkerForTheOtherSession()
        {
            // Logout is expected to free the lock of the session set here.
            IntegrationService.AppSysLockId = _sessionA;
            Globals.SysUserLockUpdate(Connection, 1, _sessionA, _db.Worker.ID, 0);
            var users = new UserRepository(_db.Repository, _db.Dialogs, _db.Language);

            var cleaner = new CleanerService(new OrderRepository(), new MachineCenterRepository(_db.Repository), users);

            // Its last step shows the login screen, a WPF template that cannot load here.
            Record.Exception(() => new LoginService(_db.Repository, users, cleaner, null, null).Logout());

            // A row still held by A on this worker would be reported to B, so an empty text shows
            // Logout freed it.
            Assert.Equal(string.Empty, Globals.SysUserLockValidate(Connection, _sessionB, Defs.ModuleCode, 2, _db.Worker.ID));
        }

        [Fact]
        public void LockUpdate_SameSessionAgain_KeepsOneLockThatIsNoConflict()
        {
            Globals.SysUserLockUpdate(Connection, 1, _sessionA, _db.Worker.ID, 0);
            // The same session locks again with another ERP user and worker; the assertion below
            // shows the row is replaced rather than added.
            Globals.SysUserLockUpdate(Connection, 2, _sessionA, _db.OtherWorker.ID, 0);

            // A session's own lock never counts as a clash.
            Assert.Equal(string.Empty, Globals.SysUserLockValidate(Connection, _sessionA, Defs.ModuleCode, 2, _db.OtherWorker.ID));
            using (var context = _db.Context())
            {
                Assert.Equal(_db.OtherWorker.ID, context.SysUserLocks.Single().WorkerID);
            }
        }

        [Fact]
        public void LockValidate_OtherWorkerOfTheSameErpUser_IsReported()
        {
            Globals.SysUserLockUpdate(Connection, 1, _sessionA, _db.Worker.ID, 0);

            // The ERP user alone is enough to clash: B asks as ERP user 1 for the other worker and
            // still gets A's worker reported.
            Assert.Contains($"pracownik {_db.Worker.ID}", Globals.SysUserLockValidate(Connection, _sessionB, Defs.ModuleCode, 1, _db.OtherWorker.ID));
        }

        [Fact]
        public void LockValidate_OtherWorkerAndErpUser_IsNoConflict()
        {
            Globals.SysUserLockUpdate(Connection, 1, _sessionA, _db.Worker.ID, 0);

            // With neither the ERP user nor the worker matching, the result is empty.
            Assert.Equal(string.Empty, Globals.SysUserLockValidate(Connection, _sessionB, Defs.ModuleCode, 2, _db.OtherWorker.ID));
        }

        [Fact]
        public void LockCheck_Ping_RefreshesTheLockAndAnswersWhetherTheTradingAppRuns()
        {
            IntegrationService.AppSysLockId = _sessionA;
            // OpenHmf starts the trading app for this database as ERP user 1.
            Assert.IsNotType<Sage.PL.Manufacturing.Integration.Utils.Result.Error>(IntegrationService.OpenHmf(_db.Database.Name, 1, false));

            Assert.True(Globals.SysUserLockCheck(Connection, Defs.ModuleCode, 1, _db.Worker.ID, false));
            IntegrationService.KillHMF(IntegrationService.HMIProcessId);
            // After the kill the check answers false, and passing a null worker clears WorkerID on
            // the same row, as read back below.
            Assert.False(Globals.SysUserLockCheck(Connection, Defs.ModuleCode, 0, null, false));

            using (var context = _db.Context())
            {
                var sysUserLock = context.SysUserLocks.Single();
                Assert.Equal(_sessionA, sysUserLock.LockID);
                Assert.Null(sysUserLock.WorkerID);
            }
        }

        [Fact]
        public async Task KillAllUnUseProcess_KeepsOnlyTheTradingAppOfThisSession()
        {
            // A trading app that no session opened, which the sweep below must end.
            var leftover = TradingApp.Application.Start();
            IntegrationService.OpenHmf(_db.Database.Name, 1, false);

            await Globals.KillAllUnUseProcess();

            Assert.False(leftover.IsRunning);
            Assert.Contains(IntegrationService.HMIProcessId, TradingApp.Application.RunningProcessIds);
            // Closes the session's own trading app so it does not outlive the test.
            IntegrationService.CloseHmf();
        }

        [Fact]
        public void IsAPIRegistered_HostHoldsNoLicence_IsFalse()
        {
            Assert.False(Sage.PL.Reports.Core.Services.Licence.IsAPIRegistered);
        }
    }
}
