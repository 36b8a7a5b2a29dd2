using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using Sage.PL.Manufacturing.Common.GlobalIntegration;
using Sage.PL.Manufacturing.Core;
using Sage.PL.Manufacturing.Integration.Utils.Result;
using Sage.PL.Reports.Model;
using Sage.PL.Reports.Services.Interfaces.Database;

namespace Sage.PL.Reports.App.Utils.Licence
{
    /// <summary>
    /// The panel's registration on a firm database: its session, its lock and the trading
    /// application it drives.
    /// </summary>
    public static class RegistrationDatabase
    {
        public static BootstrapperPmf BootstrapperPmf { get; } = new BootstrapperPmf();

        /// <summary>
        /// Starts a new panel session; its id is also the session's lock id.
        /// </summary>
        public static void NewSessionPMF()
        {
            AppGlobals.SessionId = Guid.NewGuid();
            IntegrationService.AppSysLockId = AppGlobals.SessionId;
        }

        /// <summary>
        /// The firm databases named in the connection strings of the panel's configuration file
        /// (entries inherited from the machine's configuration left out). A database the
        /// repository already knows is kept, with its state.
        /// </summary>
        public static IEnumerable<Database> GetDatabaseList(IDatabaseRepository databaseRepository)
        {
            return ConfigurationManager.ConnectionStrings.Cast<ConnectionStringSettings>()
                .Where(c => c.ElementInformation.IsPresent)
                .Select(c => databaseRepository.Databases?.FirstOrDefault(d => d.Name == c.Name)
                             ?? new Database(c.Name, c.ConnectionString))
                .ToList();
        }

        /// <summary>
        /// Opens the trading application on the selected database as the ERP user; an
        /// <see cref="Error"/> says why it could not.
        /// </summary>
        public static IntegrationResult OpenHMF(IDatabaseRepository databaseRepository, int erpUserId)
        {
            var database = databaseRepository.SelectedDatabase;
            if (database == null)
            {
                return new Error("Nie wybrano bazy danych.");
            }

            var visible = bool.TryParse(ConfigurationManager.AppSettings["HMFVisibility"], out var hmfVisibility) && hmfVisibility;
            return IntegrationService.OpenHmf(database.Name, erpUserId, visible);
        }

        /// <summary>
        /// Ends the registration: closes the trading application when the panel drives it (kills
        /// it if it does not answer), releases this session's lock on its database (the selected
        /// one when no session is open) and closes the session.
        /// </summary>
        public static void Deinitialize(bool useOleAutomation, IDatabaseRepository databaseRepository)
        {
            if (useOleAutomation)
            {
                try
                {
                    IntegrationService.CloseHmf();
                }
                catch
                {
                    IntegrationService.KillHMF();
                }
            }

            var database = AppGlobals.ApplicationSession.Database ?? databaseRepository.SelectedDatabase;
            if (database != null)
            {
                Globals.SysUserUnLock(database.DbConnection, IntegrationService.AppSysLockId);
            }

            AppGlobals.ApplicationSession.Deinitialize(AppGlobals.SessionId, AppGlobals.OwnerTag);
        }
    }
}
