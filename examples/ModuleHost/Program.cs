// Plays the host ERP platform for the manufacturing module: drives ForteModule through the host stand-in and prints what the host holds.
using System;
using System.Linq;
using Forte.ForteVersions;
using Sage.PL.Manufacturing.Module;
using Sage.PL.Tools;
using Symfonia.Common.Application;
using Symfonia.Common.Defs;
using Symfonia.Common.Licencing;
using Symfonia.Common.StructTree.Struct;
using Symfonia.Common.Users;
using Symfonia.Modules.Administration;

namespace ModuleHost
{
    internal static class Program
    {
        /// <summary>
        /// The single module instance every step drives; Show also filters the host's registries by
        /// its ModuleCode.
        /// </summary>
        private static ForteModule _module;
        /// <summary>
        /// How many messenger entries earlier steps already printed, so each step prints only the
        /// new ones.
        /// </summary>
        private static int _shown;

        private static void Main()
        {
            // Install target 19.10.1; the upgrade step below moves the registration from it to
            // FModulesVersions.SystemVersion.
            var target = FForteVersions.SystemVersion_SymfoniaERP_KIP_2019_1;
            Console.WriteLine($"Online licencing: {FTemporaryOnlineLicencing.Settings.Online}, client: {FEnvironment.Commons.ClientId}");
            _module = new ForteModule();
            // Null result because nothing has run yet, so only the step name is printed before the
            // host state.
            Show($"Create module {_module.ModuleCode} {_module.ModuleVersion}", null);
            Show("Prepare", _module.Prepare());
            Show("Create DAL plugin", _module.CreateDalPlugin());
            Show($"Install at {target}", _module.Install(target));
            Show($"Upgrade from {target} to {FModulesVersions.SystemVersion}", _module.Upgrade(target, FModulesVersions.SystemVersion));
            // These host calls raise the firm, user and licence events whose handler counts Show
            // prints, so any handler hooked by the earlier steps runs here.
            Show("Log firm on", FApplication.LogOnFirm());
            Show("Log firm off", FApplication.LogOffFirm());
            Show("Log user on", FLoginService.LogOnUser(new CIdentifier(Guid.NewGuid())));
            Show("Change licence PZF-0001", FLicencing.ChangeLicence(new CLicence("PZF-0001")));
            // Uninstall clears the module's registration only on success; afterwards the
            // registered version prints as "-".
            Show("Uninstall", _module.Uninstall());
            Show("Unprepare", _module.Unprepare());
        }

        private static void Show(string step, IResult result)
        {
            // A failing result prints all its messages joined by " | " on the same line as the
            // step name.
            Console.WriteLine(result == null ? step : $"{step}: {(result.Success ? "OK" : "ERROR " + Line(string.Join(" | ", result.Messages)))}");
            // Element kinds are matched by module code and operations by a shortcut starting with
            // that code; handlers add up all five host event lists.
            var kinds = FElementKind.ElementKinds.Where(k => k.ModuleCode == _module.ModuleCode).ToList();
            var operations = FEKOperations.Operations.Count(o => o.Shortcut.StartsWith(_module.ModuleCode));
            var handlers = FApplication.FirmLoggedOnHandlers.Count + FApplication.FirmLoggedOffHandlers.Count + FLoginService.UserLoggedOnHandlers.Count
                + FLicencing.LicenceChangedHandlers.Count + FOnlineLicencing.LicencingManager.LicenceChangedHandlers.Count;
            // When the code is absent, TryGetValue leaves version null and state at its default;
            // the state is printed only if ModuleStates holds the code, so that default never
            // shows.
            FModulesVersions.RegisteredVersions.TryGetValue(_module.ModuleCode, out var version);
            FModulesVersions.ModuleStates.TryGetValue(_module.ModuleCode, out var state);
            // Zero when no DAL plugin exists yet or it is not an MFForteDalPlugin.
            var scripts = (_module.PluginInstance as MFForteDalPlugin)?.WalkedScripts.Count ?? 0;
            Console.WriteLine($"  host holds: {kinds.Count} element kinds, {operations} operations, {FRoles.Roles.Count} roles, {handlers} handlers hooked, "
                + $"{VersionManagement.Definitions.Count} version definitions, registered at {version?.SystemVersion.ToString() ?? "-"}"
                + (FModulesVersions.ModuleStates.ContainsKey(_module.ModuleCode) ? $" ({state})" : string.Empty));
            Console.WriteLine($"  {scripts} scripts walked, {FLicencing.RegistrationRequests.Count} licence registrations asked, {FLicencing.Decorators.Count} decorators, "
                + $"firm logged on: {FApplication.IsFirmLoggedOn}, firm log-offs asked: {FApplication.FirmLogOffRequests}, users logged on: {FLoginService.LoggedUsers.Count}");
            // Errors come first in the joined list; printing starts at index _shown, so with 2
            // entries shown before and 5 now, the last 3 print.
            var messages = Messenger.Errors.Concat(Messenger.Messages).ToList();
            foreach (var message in messages.Skip(_shown))
                Console.WriteLine("  message shown: " + Line(message));
            _shown = messages.Count;
        }

        /// <summary>
        /// Turns line breaks into spaces so each message stays on one console line.
        /// </summary>
        private static string Line(string text) => text.Replace("\n", " ");
    }
}
