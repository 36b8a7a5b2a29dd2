using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Sage.PL.Manufacturing.Module;
using Sage.PL.OnlineLicencing.Interfaces.Entities;
using Sage.PL.Reports.DialogBox.Interface;
using Sage.PL.Reports.Model;
using Symfonia.Common.Defs;
using Symfonia.Common.Licencing;

namespace Sage.PL.Reports.App.Utils.Licence
{
    /// <summary>
    /// The panel's session and its licence, which the host's licencing grants to the module.
    /// </summary>
    public static class AppGlobals
    {
        public static ApplicationSession ApplicationSession { get; } = new ApplicationSession();

        /// <summary>
        /// This panel session; <see cref="RegistrationDatabase.NewSessionPMF"/> starts a new one.
        /// </summary>
        public static Guid SessionId { get; set; }

        /// <summary>
        /// Who owns the session: this computer and process.
        /// </summary>
        public static string OwnerTag { get; } = Environment.MachineName + ":" + Process.GetCurrentProcess().Id;

        /// <summary>
        /// Asks the host's licencing for the module's licence. When it is granted the bootstrapper
        /// opens the session on <paramref name="database"/>; when it is refused the worker is told
        /// why and the result is false. It runs on the calling thread: the refusal message waits for
        /// the UI thread, which may be the caller waiting on the result.
        /// </summary>
        public static Task<bool> CheckLicence(Database database, IDialogService dialogService, BootstrapperPmf bootstrapper)
        {
            if (database == null)
            {
                return Task.FromResult(false);
            }

            var refusal = LicenceRefusal();
            if (refusal != null)
            {
                database.Initialized = false;
                dialogService?.ShowMessage(refusal);
                return Task.FromResult(false);
            }

            bootstrapper.Start(database);
            return Task.FromResult(true);
        }

        /// <summary>
        /// Why the host refuses the module's licence; null when it grants it.
        /// </summary>
        private static string LicenceRefusal()
        {
            if (FTemporaryOnlineLicencing.Settings.Online)
            {
                var functionalities = FOnlineLicencing.FunctionalitiesUseManager;
                return functionalities.IsModuleFunctionalityInUse(Defs.ModuleCode, FunctionalityUse.MainFunctionalityCode)
                    ? null
                    : functionalities.GetModuleFunctionalityUseStatusMessage(Defs.ModuleCode, FunctionalityUse.MainFunctionalityCode);
            }

            var result = FLicencing.GetRegisteredModuleStatus(Defs.ModuleCode + Defs.ModulePrefix, out var status);
            if (!CResult.Verify(result))
            {
                return string.Join(Environment.NewLine, result.Messages);
            }

            switch (status)
            {
                case LicenceEventType.NoLicence:
                    return "Nie istnieje aktywna licencja odpowiadająca modułowi " + Defs.ModuleCode + ".";
                case LicenceEventType.Expired:
                case LicenceEventType.UserActicationExpired:
                    return "Aktywna licencja odpowiadająca modułowi " + Defs.ModuleCode + " wygasła.";
                case LicenceEventType.Unknown:
                case LicenceEventType.LogonLimitExceeded:
                case LicenceEventType.UsersLimitExceeded:
                case LicenceEventType.UserWithoutRight:
                case LicenceEventType.LockingError:
                    return "Licencja modułu " + Defs.ModuleCode + " nie pozwala na pracę: " + status + ".";
                default:
                    return null;
            }
        }
    }
}
