using System;
using Sage.PL.Manufacturing.Integration.Utils.Result;

namespace Sage.PL.Manufacturing.Common.GlobalIntegration
{
    /// <summary>
    /// The panel session's link to the trading application, which it drives by OLE automation.
    /// </summary>
    public static class IntegrationService
    {
        private static TradingApp.Application _application;

        /// <summary>
        /// This panel session's lock id in MF.ProductionSysUserLock; a new session takes a new one.
        /// </summary>
        public static Guid AppSysLockId { get; set; } = Guid.NewGuid();

        /// <summary>
        /// Process id of the trading application this session drives; 0 when none runs.
        /// </summary>
        public static int HMIProcessId => _application?.ProcessId ?? 0;

        /// <summary>
        /// Set once the shell's first start-up has finished; the ping waits for it.
        /// </summary>
        public static bool IsFirstInitilizeFinished { get; set; }

        /// <summary>
        /// Starts the trading application unless it runs already and logs it on to the firm
        /// database as the ERP user.
        /// </summary>
        public static IntegrationResult OpenHmf(string database, int erpUserId, bool visible)
        {
            try
            {
                if (_application == null || !_application.IsRunning)
                {
                    _application = TradingApp.Application.Start();
                }

                _application.Visible = visible;
                _application.Logon(database, erpUserId);
                return new Success($"Proces {_application.ProcessId}: {database}");
            }
            catch (Exception e)
            {
                return new Error(e.Message);
            }
        }

        /// <summary>
        /// True while the trading application answers and is logged on.
        /// </summary>
        public static bool PingHmf(bool visible)
        {
            var application = _application;
            if (application == null)
            {
                return false;
            }

            try
            {
                application.Visible = visible;
                return application.Ping();
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Asks the trading application to quit; throws when it does not answer.
        /// </summary>
        public static void CloseHmf()
        {
            var application = _application;
            if (application == null)
            {
                return;
            }

            application.Quit();
            _application = null;
        }

        public static void KillHMF()
        {
            KillHMF(HMIProcessId);
        }

        public static void KillHMF(int processId)
        {
            TradingApp.Application.Kill(processId);
            if (_application?.ProcessId == processId)
            {
                _application = null;
            }
        }
    }
}
