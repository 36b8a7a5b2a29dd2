// Stand-in for the host ERP platform's application: firm log-on/log-off, environment, session, database scopes and messages (no UI).
using System;
using System.Collections.Generic;
using Symfonia.Common.Defs;

namespace Symfonia.Common.Application
{
    public static class FApplication
    {
        public static event ResultEventHandler FirmLoggedOn;

        public static event ResultEventHandler FirmLoggedOff;

        public static IReadOnlyList<Delegate> FirmLoggedOnHandlers => HostEvents.Handlers(FirmLoggedOn);

        public static IReadOnlyList<Delegate> FirmLoggedOffHandlers => HostEvents.Handlers(FirmLoggedOff);

        public static bool IsFirmLoggedOn { get; private set; }

        /// <summary>How many times a module asked the host to log the firm off (FirmLogOff).</summary>
        public static int FirmLogOffRequests { get; private set; }

        /// <summary>Host driver: logs the firm on and raises FirmLoggedOn; a failed handler refuses the log-on.</summary>
        public static IResult LogOnFirm()
        {
            var wasLoggedOn = IsFirmLoggedOn;
            IsFirmLoggedOn = true;
            var result = HostEvents.Raise("FApplication.LogOnFirm", FirmLoggedOn, h => h(null, EventArgs.Empty));
            IsFirmLoggedOn = wasLoggedOn || result.Success;
            return result;
        }

        public static IResult LogOffFirm()
        {
            var result = HostEvents.Raise("FApplication.LogOffFirm", FirmLoggedOff, h => h(null, EventArgs.Empty));
            IsFirmLoggedOn = false;
            return result;
        }

        /// <summary>Called by a module: records the request and logs the firm off if one is logged on.</summary>
        public static IResult FirmLogOff()
        {
            FirmLogOffRequests++;
            return IsFirmLoggedOn ? LogOffFirm() : new CResult("FApplication.FirmLogOff");
        }
    }

    public static class FEnvironment
    {
        public static CEnvironmentCommons Commons { get; } = new CEnvironmentCommons();
    }

    public class CEnvironmentCommons
    {
        public string ClientId { get; set; } = "PZF";
    }

    public static class FCommonServer
    {
        public static bool CurrentSessionOpened { get; set; } = true;
    }

    public static class DatabaseUpgradingScope
    {
        public static bool Upgrading { get; set; }
    }

    public static class DatabaseCreatingScope
    {
        public static bool Creating { get; set; }
    }

    public static class DatabaseUnlinkingScope
    {
        public static bool Unlinking { get; set; }
    }

    public enum MessengerButtons
    {
        OK
    }

    public enum MessengerIcon
    {
        Exclamation
    }

    /// <summary>Records the messages a module shows, so they can be read back.</summary>
    public static class Messenger
    {
        private static readonly List<string> _errors = new List<string>();
        private static readonly List<string> _messages = new List<string>();

        public static IReadOnlyList<string> Errors => _errors;

        public static IReadOnlyList<string> Messages => _messages;

        public static void ShowError(string message) => _errors.Add(message);

        public static void ShowMessage(MessengerButtons buttons, MessengerIcon icon, string message) => _messages.Add(message);
    }
}
