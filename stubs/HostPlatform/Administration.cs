// Stand-in for the host ERP platform's module framework: module base class and its drivers, module and system versions, functionality.
using System;
using System.Collections.Generic;
using System.Linq;
using Forte.ForteVersions;
using Symfonia.Common.DAL;
using Symfonia.Common.Defs;

namespace Forte.ForteVersions
{
    /// <summary>The host's system versions, strictly increasing from 2015 to 2023.1.</summary>
    public static class FForteVersions
    {
        private static Version V(int major, int minor, int build = 0) => new Version(major, minor, build, 0);

        public static readonly Version SystemVersion_SymfoniaERP_2015 = V(15, 0);
        public static readonly Version SystemVersion_SymfoniaERP_KIP_2018_2a = V(18, 20, 1);
        public static readonly Version SystemVersion_SymfoniaERP_KIP_2019_a = V(19, 0, 1);
        public static readonly Version SystemVersion_SymfoniaERP_2019_b = V(19, 10);
        public static readonly Version SystemVersion_SymfoniaERP_KIP_2019_1 = V(19, 10, 1);
        public static readonly Version SystemVersion_SymfoniaERP_KIP_2019_2 = V(19, 20);
        public static readonly Version SystemVersion_SymfoniaERP_PZF_2019_2a = V(19, 20, 1);
        public static readonly Version SystemVersion_SymfoniaERP_KIP_2020 = V(20, 0);
        public static readonly Version SystemVersion_SymfoniaERP_KIP_2020_1 = V(20, 10, 2);
        public static readonly Version SystemVersion_SymfoniaERP_KIP_2020_2 = V(20, 20);
        public static readonly Version SystemVersion_SymfoniaERP_KIP_2020_4 = V(20, 40);
        public static readonly Version SystemVersion_SymfoniaERP_KIP_2020_5 = V(20, 50, 1);
        public static readonly Version SystemVersion_SymfoniaERP_KIP_2021 = V(21, 0, 2);
        public static readonly Version SystemVersion_SymfoniaERP_KIP_2021_A = V(21, 1);
        public static readonly Version SystemVersion_SymfoniaERP_KIP_2021_1 = V(21, 10);
        public static readonly Version SystemVersion_SymfoniaERP_2021_1_A = V(21, 10, 1);
        public static readonly Version SystemVersion_SymfoniaERP_KIP_2021_2 = V(21, 20);
        public static readonly Version SystemVersion_SymfoniaERP_KIP_2021_3 = V(21, 30);
        public static readonly Version SystemVersion_SymfoniaERP_KIP_2022 = V(22, 0);
        public static readonly Version SystemVersion_SymfoniaERP_KIP_2022_1 = V(22, 10);
        public static readonly Version SystemVersion_SymfoniaERP_2022_20 = V(22, 20);
        public static readonly Version SystemVersion_SymfoniaERP_2023 = V(23, 0);
        public static readonly Version SystemVersion_SymfoniaERP_2023_1 = V(23, 10, 1);
    }
}

namespace Sage.PL.Tools
{
    public class ModuleVersionDefinition
    {
        public ModuleVersionDefinition(IEnumerable<Tuple<Version, Version>> versions) => Versions = versions.ToList();

        public IReadOnlyList<Tuple<Version, Version>> Versions { get; }
        public Guid Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public bool CanDisable { get; set; }
        public string[] LinkedModulesCodes { get; set; }
        public Version FirstSystemVersion { get; set; }
        public Version BinariesVersion { get; set; }
    }

    public static class VersionManagement
    {
        private static readonly Dictionary<string, ModuleVersionDefinition> _definitions = new Dictionary<string, ModuleVersionDefinition>();

        public static IReadOnlyDictionary<string, ModuleVersionDefinition> Definitions => _definitions;

        public static IResult RegisterModulesVersions(IEnumerable<ModuleVersionDefinition> definitions)
        {
            foreach (var definition in definitions)
                _definitions[definition.Code] = definition;
            return CResult.Of();
        }
    }
}

namespace Sage.PL.Functionality
{
    public enum Functionality
    {
        Manufacturing,
        Manufacturing_Schedule
    }

    public static class FFunctionality
    {
        private static readonly Dictionary<Functionality, IReadOnlyList<IOperation>> _operations = new Dictionary<Functionality, IReadOnlyList<IOperation>>();
        private static readonly Dictionary<Functionality, IReadOnlyList<IRole>> _roles = new Dictionary<Functionality, IReadOnlyList<IRole>>();

        public static IReadOnlyDictionary<Functionality, IReadOnlyList<IOperation>> Operations => _operations;

        public static IReadOnlyDictionary<Functionality, IReadOnlyList<IRole>> Roles => _roles;

        public static IResult DefineFunctionalityOperations(Functionality functionality, IOperation[] operations)
        {
            _operations[functionality] = operations.ToList();
            return CResult.Of();
        }

        public static IResult DefineFunctionalityRoles(Functionality functionality, List<IRole> roles)
        {
            _roles[functionality] = roles.ToList();
            return CResult.Of();
        }
    }
}

namespace Symfonia.Modules.Administration
{
    public interface IModuleIndexesSettings
    {
        List<string> IndexesSettings { get; }
    }

    public class ModuleDependency
    {
        public ModuleDependency(ForteAdminModule module, string moduleGuid) => (Module, ModuleGuid) = (module, moduleGuid);

        public ForteAdminModule Module { get; }
        public string ModuleGuid { get; }
    }

    public interface IRegisteredModuleVersion
    {
        string ModuleCode { get; }
        Version SystemVersion { get; }
    }

    public interface IModuleInstallParams
    {
        IRegisteredModuleVersion TargetVersion { get; }
    }

    public interface IModuleUpgradeParams
    {
        IRegisteredModuleVersion CurrentVersion { get; }
        IRegisteredModuleVersion TargetVersion { get; }
    }

    internal sealed class CRegisteredModuleVersion : IRegisteredModuleVersion
    {
        public CRegisteredModuleVersion(string moduleCode, Version systemVersion) => (ModuleCode, SystemVersion) = (moduleCode, systemVersion);

        public string ModuleCode { get; }
        public Version SystemVersion { get; }
    }

    internal sealed class CModuleParams : IModuleInstallParams, IModuleUpgradeParams
    {
        public CModuleParams(IRegisteredModuleVersion current, IRegisteredModuleVersion target) => (CurrentVersion, TargetVersion) = (current, target);

        public IRegisteredModuleVersion CurrentVersion { get; }
        public IRegisteredModuleVersion TargetVersion { get; }
    }

    public enum RegisteredModuleState
    {
        Working
    }

    /// <summary>The host's system version, the system version each installed module is registered at, and module states.</summary>
    public static class FModulesVersions
    {
        private static readonly Dictionary<string, IRegisteredModuleVersion> _versions = new Dictionary<string, IRegisteredModuleVersion>();
        private static readonly Dictionary<string, RegisteredModuleState> _states = new Dictionary<string, RegisteredModuleState>();

        public static Version SystemVersion { get; set; } = FForteVersions.SystemVersion_SymfoniaERP_2023_1;

        public static IReadOnlyDictionary<string, IRegisteredModuleVersion> RegisteredVersions => _versions;

        public static IReadOnlyDictionary<string, RegisteredModuleState> ModuleStates => _states;

        public static IResult GetRegisteredModuleVersion(string moduleCode, Version systemVersion, out IRegisteredModuleVersion version)
        {
            var result = CResult.Of();
            if (_versions.TryGetValue(moduleCode, out version) && version.SystemVersion == systemVersion)
                return result;
            version = null;
            return result.Add($"Module {moduleCode} is not installed for system version {systemVersion}.");
        }

        public static IResult ReportModuleState(string moduleCode, RegisteredModuleState state)
        {
            _states[moduleCode] = state;
            return CResult.Of();
        }

        internal static void Register(string moduleCode, IRegisteredModuleVersion version)
        {
            if (version == null)
                _versions.Remove(moduleCode);
            else
                _versions[moduleCode] = version;
        }
    }

    /// <summary>
    /// Base of a module. The host creates the module with new and drives it: Prepare, CreateDalPlugin, Install / Upgrade /
    /// Uninstall (registering the module's system version on success), Unprepare. The base install and upgrade steps walk the
    /// DAL plugin's scripts; the host itself walks its end-uninstall scripts after the module's own uninstall succeeds.
    /// </summary>
    public abstract class ForteAdminModule
    {
        public abstract string ForteModuleName { get; }

        public abstract string ModuleCode { get; }

        public abstract Version ModuleVersion { get; }

        public IDALPlugin PluginInstance { get; private set; }

        protected abstract string ModuleName();

        protected abstract string ModuleDesc();

        protected abstract string ModuleGuid();

        protected abstract ICollection<ModuleDependency> GetDependentOnModules();

        protected abstract IResult CreatePluginInstance(out IDALPlugin pluginInstance);

        public virtual IResult InternalPrepare() => new CResult("ForteAdminModule.InternalPrepare");

        public virtual IResult InternalUnprepare() => new CResult("ForteAdminModule.InternalUnprepare");

        protected virtual IResult InstallModule(IModuleInstallParams args) => Walk("ForteAdminModule.InstallModule", p => p.InstallScripts());

        protected virtual IResult UpgradeModule(IModuleUpgradeParams args) => Walk("ForteAdminModule.UpgradeModule", p => p.UpgradeScripts());

        protected virtual IResult UninstallModule(IModuleInstallParams args) => new CResult("ForteAdminModule.UninstallModule");

        public IResult Prepare() => InternalPrepare();

        public IResult Unprepare() => InternalUnprepare();

        public IResult CreateDalPlugin()
        {
            var result = CreatePluginInstance(out var plugin);
            PluginInstance = plugin;
            return result;
        }

        public IResult Install(Version targetSystemVersion) =>
            Register(InstallModule(new CModuleParams(null, At(targetSystemVersion))), At(targetSystemVersion));

        public IResult Upgrade(Version from, Version to) =>
            Register(UpgradeModule(new CModuleParams(At(from), At(to))), At(to));

        public IResult Uninstall()
        {
            FModulesVersions.RegisteredVersions.TryGetValue(ModuleCode, out var current);
            var result = new CResult(UninstallModule(new CModuleParams(null, current ?? At(FModulesVersions.SystemVersion))));
            return Register(result.Error ? result : result.Check(Walk("ForteAdminModule.EndUninstall", p => p.EndUninstallScripts())), null);
        }

        private IRegisteredModuleVersion At(Version systemVersion) => new CRegisteredModuleVersion(ModuleCode, systemVersion);

        private IResult Register(IResult result, IRegisteredModuleVersion version)
        {
            if (result.Success)
                FModulesVersions.Register(ModuleCode, version);
            return result;
        }

        private IResult Walk(string name, Func<IDALPlugin, IList<KeyValuePair<string, string>>> walk)
        {
            var result = new CResult(name);
            if (PluginInstance == null)
                return result.Add("The module's DAL plugin has not been created.");
            try
            {
                walk(PluginInstance);
            }
            catch (Exception e)
            {
                result.Add(e);
            }
            return result;
        }
    }
}
