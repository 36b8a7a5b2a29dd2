// Stand-in for the host ERP platform's licencing, offline and online; its licence server always refuses.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using Symfonia.Common.DAL;
using Symfonia.Common.Defs;

namespace Sage.PL.OnlineLicencing.Interfaces.Events
{
    public class LicenceChangedEventArgs : EventArgs
    {
    }
}

namespace Sage.PL.OnlineLicencing.Interfaces.Entities
{
    public static class FunctionalityUse
    {
        public const string MainFunctionalityCode = "MAIN";
    }
}

namespace Symfonia.Common.Licencing
{
    public interface ILicence
    {
        string LicenceNumber { get; }
        bool Expired { get; }
        string ErrorInfo { get; }
        int UsersLimit { get; }
        DateTime TimeOut { get; }
        bool Przelacznik1 { get; }
        bool Przelacznik2 { get; }
    }

    public class CLicence : ILicence
    {
        public CLicence(string licenceNumber) => LicenceNumber = licenceNumber;

        public string LicenceNumber { get; }
        public bool Expired { get; set; }
        public string ErrorInfo { get; set; }
        public int UsersLimit { get; set; }
        public DateTime TimeOut { get; set; }
        public bool Przelacznik1 { get; set; }
        public bool Przelacznik2 { get; set; }
    }

    public class LicenceChangedEventArgs : EventArgs
    {
        public LicenceChangedEventArgs(ILicence licence) => Licence = licence;

        public ILicence Licence { get; }
    }

    public delegate IResult LicenceChangedEventHandler(object sender, LicenceChangedEventArgs args);

    public delegate IResult LicenceEventCallback(string prefix, LicenceEventType eventType, IResult result);

    public enum LicenceEventType
    {
        NoLicence,
        DemoLicence,
        Expired,
        Unknown,
        UserActicationExpired,
        NearExpired,
        LogonLimitExceeded,
        UsersLimitExceeded,
        UserWithoutRight,
        LockingError
    }

    public enum UserVerificationType
    {
        ApiLicence
    }

    public class CLicenceRegistration
    {
        public CLicenceRegistration(string prefix, IIdentifier rightId, LicenceEventCallback callback, UserVerificationType verificationType, bool ownClient) =>
            (Prefix, RightId, Callback, VerificationType, OwnClient) = (prefix, rightId, callback, verificationType, ownClient);

        public string Prefix { get; }
        public IIdentifier RightId { get; }
        public LicenceEventCallback Callback { get; }
        public UserVerificationType VerificationType { get; }
        public bool OwnClient { get; }
    }

    public class CLicenceDecorate
    {
        public CLicenceDecorate(string components, string details) => (Components, Details) = (components, details);

        public string Components { get; }
        public string Details { get; }
    }

    public class DSLicencing : DataSet
    {
        public class LicencesDataTable : DataTable
        {
            public LicencesDataTable() : base("Licences")
            {
                VisibleColumn = Columns.Add("Visible", typeof(bool));
                LicenceNumberColumn = Columns.Add("LicenceNumber", typeof(string));
            }

            public DataColumn VisibleColumn { get; }
            public DataColumn LicenceNumberColumn { get; }
        }
    }

    /// <summary>Offline licencing. The licence server finds no licence and refuses every registration.</summary>
    public static class FLicencing
    {
        private static readonly List<CLicenceRegistration> _registrationRequests = new List<CLicenceRegistration>();
        private static readonly Dictionary<string, Func<ILicence, CLicenceDecorate>> _decorators = new Dictionary<string, Func<ILicence, CLicenceDecorate>>();

        public static event LicenceChangedEventHandler LicenceChanged;

        public static IReadOnlyList<Delegate> LicenceChangedHandlers => HostEvents.Handlers(LicenceChanged);

        public static IReadOnlyList<CLicenceRegistration> RegistrationRequests => _registrationRequests;

        public static IReadOnlyDictionary<string, Func<ILicence, CLicenceDecorate>> Decorators => _decorators;

        public static IResult ChangeLicence(ILicence licence) =>
            HostEvents.Raise("FLicencing.ChangeLicence", LicenceChanged, h => h(null, new LicenceChangedEventArgs(licence)));

        public static IResult GetLicences(bool activeOnly, ICondition[] conditions, out List<ILicence> licences)
        {
            licences = new List<ILicence>();
            return CResult.Of();
        }

        public static IResult RegisterLicence(CLicenceRegistration registration)
        {
            _registrationRequests.Add(registration);
            return CResult.Of().Add($"The licence server refused the registration of {registration.Prefix}: no licence found.");
        }

        public static IResult UnregisterLicencedModule(string prefix) =>
            CResult.Of().Add($"No licence is registered for {prefix}.");

        public static IResult RegisterLicenceDecorator(string moduleCode, Func<ILicence, CLicenceDecorate> decorator)
        {
            _decorators[moduleCode] = decorator;
            return CResult.Of();
        }

        public static IResult UnregisterLicenceDecorator(string moduleCode)
        {
            var result = CResult.Of();
            return _decorators.Remove(moduleCode) ? result : result.Add($"No licence decorator is registered for {moduleCode}.");
        }

        public static IResult GetRegisteredModuleStatus(string prefix, out LicenceEventType status)
        {
            status = LicenceEventType.NoLicence;
            return CResult.Of();
        }

        public static IResult GetRegisteredLicenceByPrefix(string prefix, out ILicence licence)
        {
            licence = null;
            return CResult.Of().Add($"No licence is registered for {prefix}.");
        }

        public static IResult GetLicenceExpiringReminderText(ILicence licence, string prefix, out string text)
        {
            text = licence == null ? null : $"The licence of module {prefix} expires on {licence.TimeOut:yyyy-MM-dd}.";
            return licence == null ? CResult.Of().Add($"No licence is registered for {prefix}.") : CResult.Of();
        }
    }

    public static class FTemporaryOnlineLicencing
    {
        public static COnlineLicencingSettings Settings { get; } = new COnlineLicencingSettings();
    }

    public class COnlineLicencingSettings
    {
        /// <summary>Online licencing; from appSettings "OnlineLicencing" (bool, default false), settable in code.</summary>
        public bool Online { get; set; } = bool.TryParse(ConfigurationManager.AppSettings["OnlineLicencing"], out var online) && online;
    }

    public static class FOnlineLicencing
    {
        public static COnlineLicencingManager LicencingManager { get; } = new COnlineLicencingManager();

        public static CFunctionalitiesUseManager FunctionalitiesUseManager { get; } = new CFunctionalitiesUseManager();
    }

    public class COnlineLicencingManager
    {
        public event EventHandler<Sage.PL.OnlineLicencing.Interfaces.Events.LicenceChangedEventArgs> LicenceChanged;

        public IReadOnlyList<Delegate> LicenceChangedHandlers => HostEvents.Handlers(LicenceChanged);

        public IResult ChangeLicence() => HostEvents.Raise("LicencingManager.ChangeLicence", LicenceChanged, h =>
        {
            h(this, new Sage.PL.OnlineLicencing.Interfaces.Events.LicenceChangedEventArgs());
            return null;
        });
    }

    public class CFunctionalitiesUseManager
    {
        public bool IsModuleFunctionalityInUse(string moduleCode, string functionalityCode) => false;

        public string GetModuleFunctionalityUseStatusMessage(string moduleCode, string functionalityCode) =>
            $"Functionality {functionalityCode} of module {moduleCode} is not in use: the licence server has not granted it.";
    }
}
