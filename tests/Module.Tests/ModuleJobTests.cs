/*
 * Drives one module through the host's life cycle (prepare and unprepare, DAL plugin, install,
 * upgrade, uninstall, firm and user log-on, licence change) and checks the effects left in the
 * host's static registries. Most tests go through WithModule, which sets the licencing mode and
 * client, prepares the module and creates its DAL plugin, runs the body, and always unprepares and
 * restores the mode and client. Host state is static and shared between tests, so several tests
 * uninstall first or count before and after instead of asserting absolute totals. Handlers, Held
 * and Shortcuts read that state back as small tuples or sorted arrays.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Forte.ForteVersions;
using Sage.PL.Functionality;
using Sage.PL.Manufacturing.Module;
using Sage.PL.OnlineLicencing.Interfaces.Entities;
using Sage.PL.Tools;
using Symfonia.Common.Application;
using Symfonia.Common.Defs;
using Symfonia.Common.Licencing;
using Symfonia.Common.StructTree.Struct;
using Symfonia.Common.Users;
using Symfonia.Modules.Administration;
using Xunit;

namespace Module.Tests
{
    /// <summary>The module's jobs, driven as the host drives them through the host stand-in.</summary>
    public class ModuleJobTests
    {
        /// <summary>
        /// V2019a lies below 2019_1, the version from which Install adds rights; the tests use both
        /// to show each side of that threshold.
        /// </summary>
        private static readonly Version V2019a = FForteVersions.SystemVersion_SymfoniaERP_KIP_2019_a;
        private static readonly Version V2019_1 = FForteVersions.SystemVersion_SymfoniaERP_KIP_2019_1;

        [Fact]
        public void PrepareOffline_RegistersVersionsDefinesFunctionalityHooksHandlers_UnprepareUnhooks()
        {
            WithModule(false, "PZF", module =>
            {
                // Prepare registers 22 versions for PZF, defines six operations for the schedule
                // functionality and exactly one role, the module admin role.
                Assert.Equal(22, VersionManagement.Definitions["PZF"].Versions.Count);
                Assert.Equal(6, FFunctionality.Operations[Functionality.Manufacturing_Schedule].Count);
                Assert.Equal(new Guid(Defs.ModuleAdminRoleGuid), FFunctionality.Roles[Functionality.Manufacturing].Single().Id.GuidId);
                // Offline, one handler each for firm log-on, firm log-off, user log-on and the
                // offline licence change, and none on the online licence manager.
                Assert.Equal((1, 1, 1, 1, 0), Handlers());
            });
            // After Unprepare, which WithModule's finally block always runs, every hook is gone.
            Assert.Equal((0, 0, 0, 0, 0), Handlers());
        }

        [Fact]
        public void PrepareOnline_HooksOnlineLicenceHandler_DefinesNoFunctionality()
        {
            // The out value is null when nothing is defined yet; Assert.Same then compares null
            // with null, so either way online Prepare must leave the entry as it found it.
            FFunctionality.Operations.TryGetValue(Functionality.Manufacturing_Schedule, out var defined);
            WithModule(true, "PZF", module =>
            {
                // Online swaps the fourth and fifth counts: the licence-change handler goes to the
                // online manager instead.
                Assert.Equal((1, 1, 1, 0, 1), Handlers());
                FFunctionality.Operations.TryGetValue(Functionality.Manufacturing_Schedule, out var now);
                Assert.Same(defined, now);
            });
            Assert.Equal((0, 0, 0, 0, 0), Handlers());
        }

        [Fact]
        public void DalPlugin_EightResourceManagersAnswerTheirScripts()
        {
            // Prepare is not needed here; CreateDalPlugin alone sets PluginInstance.
            var module = new ForteModule();
            Assert.True(module.CreateDalPlugin().Success);
            var plugin = Assert.IsType<MFForteDalPlugin>(module.PluginInstance);

            // The six resource-manager groups give 1+86+54+1+22+20 = 184 install scripts, the
            // count Install walks later.
            Assert.Equal(1 + 86 + 54 + 1 + 22 + 20, plugin.InstallScripts().Count);
            Assert.Equal(24, plugin.UpgradeScripts().Count);
            Assert.Equal("EndUninstall", plugin.EndUninstallScripts().Single().Key);
            // Each script the three calls walked has non-blank text.
            Assert.All(plugin.WalkedScripts, s => Assert.False(string.IsNullOrWhiteSpace(s.Value)));
        }

        [Fact]
        public void Connections_BuiltFromHostSettings_SAPasswordSetOver_NotOpened()
        {
            var module = new ForteModule();
            module.CreateDalPlugin();

            // Expected SA string is the configured one with its password replaced; both sides come
            // from SqlConnectionStringBuilder, so key order and spelling match.
            var sa = new SqlConnectionStringBuilder(ConfigurationManager.ConnectionStrings["SA"].ConnectionString) { Password = "ChangeMe" };
            Assert.Equal(sa.ConnectionString, module.GetSAConnection.ConnectionString);
            Assert.Equal(ConfigurationManager.ConnectionStrings["Firm"].ConnectionString, module.GetConnection.ConnectionString);
            // Building the connections must not open them.
            Assert.Equal(ConnectionState.Closed, module.GetSAConnection.State);
            Assert.Equal(ConnectionState.Closed, module.GetConnection.State);
        }

        [Fact]
        public void IndexesSettings_GivesTheIndexScript() =>
            Assert.StartsWith("CREATE INDEX", Assert.Single(new ForteModule().IndexesSettings));

        [Fact]
        public void Install_WalksScriptsInstallsRights_ViewsConnectionFailureInResult()
        {
            WithModule(false, "PZF", module =>
            {
                // Opening the SA connection is expected to fail; the exception's message is kept
                // to compare with Install's result.
                var connectionFailure = Record.Exception(() => module.GetSAConnection.Open());

                var result = module.Install(V2019_1);

                // Install reports that failure as its single message instead of throwing.
                Assert.Equal(connectionFailure.Message, Assert.Single(result.Messages));
                Assert.Equal(184, ((MFForteDalPlugin)module.PluginInstance).WalkedScripts.Count);
                // Installing at 2019_1 adds 9 element kinds, 84 operations in them, 84 secured
                // operations, the admin role and the module right.
                Assert.Equal((9, 84, 84, true, true), Held());
            });
        }

        [Fact]
        public void InstallBelow2019_1_InstallsNoRights()
        {
            WithModule(false, "PZF", module =>
            {
                // Clears what earlier tests left in the shared host state, so the counts start
                // from zero.
                module.Uninstall();
                Assert.True(module.Install(V2019a).Success);
                Assert.Equal((0, 0, 0, false, false), Held());
                // Install records the version it was given as the module's registered system
                // version.
                Assert.Equal(V2019a, FModulesVersions.RegisteredVersions["PZF"].SystemVersion);
            });
        }

        [Fact]
        public void Upgrade_From2019a_RunsEveryStep()
        {
            WithModule(false, "PZF", module =>
            {
                module.Uninstall();
                // Counting before the upgrade lets the check isolate the upgrade's own scripts:
                // 24, every upgrade script.
                var walked = ((MFForteDalPlugin)module.PluginInstance).WalkedScripts.Count;
                var result = module.Upgrade(V2019a, FForteVersions.SystemVersion_SymfoniaERP_2023_1);

                Assert.True(result.Success, result.ToString());
                Assert.Equal(walked + 24, ((MFForteDalPlugin)module.PluginInstance).WalkedScripts.Count);
                // Seventeen new operations, in ordinal order: uppercase sorts before lowercase, so
                // PZFAPI_ precedes PZFAdditional and PZFPLANNING precedes PZFPrints.
                Assert.Equal(new[] { "PZFAPI_WindowControls", "PZFAPI_scripting", "PZFAdditionalCostsPriceUpdateInTechnology", "PZFAttachmentsAdd",
                    "PZFAttachmentsEdit", "PZFAttachmentsRemove", "PZFAttachmentsView", "PZFOperationsPriceUpdateInTechnology", "PZFOrderClosePermission",
                    "PZFOrderSendToCooperants", "PZFOrderTraceability", "PZFPLANNING_REPORTSPLAN", "PZFPrintsAdd", "PZFPrintsEdit", "PZFPrintsRemove",
                    "PZFReceiptCalculation", "PZFReceiptCopyAndDelete" }, Shortcuts());
                Assert.Equal(FForteVersions.SystemVersion_SymfoniaERP_2023_1, FModulesVersions.RegisteredVersions["PZF"].SystemVersion);
            });
        }

        [Fact]
        public void Upgrade_RunsOnlyTheStepsWhoseThresholdItCrosses()
        {
            WithModule(false, "PZF", module =>
            {
                module.Uninstall();
                // The range 2020_1 to 2021 crosses only some thresholds, so just four operations
                // appear.
                module.Upgrade(FForteVersions.SystemVersion_SymfoniaERP_KIP_2020_1, FForteVersions.SystemVersion_SymfoniaERP_KIP_2021);

                Assert.Equal(new[] { "PZFAPI_WindowControls", "PZFAPI_scripting", "PZFOrderClosePermission", "PZFReceiptCalculation" }, Shortcuts());
            });
        }

        [Fact]
        public void Uninstall_RemovesWhatInstallAdded()
        {
            WithModule(false, "PZF", module =>
            {
                module.Install(V2019_1);
                Assert.Equal((9, 84, 84, true, true), Held());

                Assert.True(module.Uninstall().Success);

                Assert.Equal((0, 0, 0, false, false), Held());
                // Uninstall walks the EndUninstall script last and drops the registered version.
                Assert.Equal("EndUninstall", ((MFForteDalPlugin)module.PluginInstance).WalkedScripts.Last().Key);
                Assert.False(FModulesVersions.RegisteredVersions.ContainsKey("PZF"));
            });
        }

        [Fact]
        public void FirmLogOnAndOff_Online_ReportsModuleWorking()
        {
            WithModule(true, "PZF", module =>
            {
                // Upgrading to the host's own system version first lets the firm log-on find the
                // module current.
                Assert.True(module.Upgrade(V2019a, FModulesVersions.SystemVersion).Success);

                Assert.True(FApplication.LogOnFirm().Success);
                Assert.True(FApplication.IsFirmLoggedOn);
                Assert.Equal(RegisteredModuleState.Working, FModulesVersions.ModuleStates["PZF"]);
                Assert.True(FApplication.LogOffFirm().Success);
                Assert.False(FApplication.IsFirmLoggedOn);
            });
        }

        [Fact]
        public void FirmLogOn_OfflineForClientPZF_RefusedWithNothingRegistered()
        {
            WithModule(false, "PZF", module =>
            {
                // Counting requests first shows the refusal comes before any licence registration
                // is asked for.
                var asked = FLicencing.RegistrationRequests.Count;

                var result = FApplication.LogOnFirm();

                Assert.Contains("Nie istnieje aktywna licencja odpowiadająca modułowi PZF.", result.Messages);
                Assert.False(FApplication.IsFirmLoggedOn);
                Assert.Equal(asked, FLicencing.RegistrationRequests.Count);
                Assert.False(FLicencing.Decorators.ContainsKey("PZF"));
            });
        }

        [Fact]
        public void FirmLogOn_OfflineForAnotherClient_RefusedAtRegistration()
        {
            WithModule(false, "XYZ", module =>
            {
                var asked = FLicencing.RegistrationRequests.Count;

                Assert.True(FApplication.LogOnFirm().Error);

                // Another client is refused at registration: exactly one request was made, for
                // prefix PZF with the module right and OwnClient false, and no decorator was
                // added.
                var registration = Assert.Single(FLicencing.RegistrationRequests.Skip(asked));
                Assert.Equal(("PZF", Defs.ModuleRightGUID, false), (registration.Prefix, registration.RightId.GuidId, registration.OwnClient));
                Assert.False(FLicencing.Decorators.ContainsKey("PZF"));
                Assert.False(FApplication.IsFirmLoggedOn);
            });
        }

        [Fact]
        public void UserLogOn_Offline_IsNotChecked()
        {
            WithModule(false, "PZF", module =>
            {
                var user = new CIdentifier(Guid.NewGuid());
                // Offline, user log-on is not checked; logging off afterwards keeps the shared
                // user list as it was.
                Assert.True(FLoginService.LogOnUser(user).Success);
                Assert.Contains(user.GuidId, FLoginService.LoggedUsers);
                FLoginService.LogOffUser(user);
            });
        }

        [Fact]
        public void UserLogOn_OnlineForClientPZF_FailsWithHostStatusMessage()
        {
            WithModule(true, "PZF", module =>
            {
                var user = new CIdentifier(Guid.NewGuid());

                var result = FLoginService.LogOnUser(user);

                // The expected text comes from the host's own status call, so the test holds no
                // copy of it.
                var status = FOnlineLicencing.FunctionalitiesUseManager.GetModuleFunctionalityUseStatusMessage("PZF", FunctionalityUse.MainFunctionalityCode);
                Assert.Equal(status, Assert.Single(result.Messages));
                Assert.DoesNotContain(user.GuidId, FLoginService.LoggedUsers);
            });
        }

        [Fact]
        public void LicenceChange_Offline_ShowsErrorAndLogsFirmOff()
        {
            WithModule(false, "PZF", module =>
            {
                // Snapshots the error count and log-off counter so only this licence change's
                // effects are checked.
                var (errors, logOffs) = (Messenger.Errors.Count, FApplication.FirmLogOffRequests);

                FLicencing.ChangeLicence(new CLicence("PZF-0001"));

                Assert.Equal("Nie istnieje aktywna licencja odpowiadająca modułowi PZF\nNastąpi wylogowanie z firmy.", Assert.Single(Messenger.Errors.Skip(errors)));
                Assert.Equal(logOffs + 1, FApplication.FirmLogOffRequests);
                Assert.False(FApplication.IsFirmLoggedOn);
            });
        }

        /// <summary>Sets the host's licencing mode and client, prepares a module with its DAL plugin, runs the body, then unprepares and restores.</summary>
        private static void WithModule(bool online, string clientId, Action<ForteModule> body)
        {
            // Saves the host's mode and client, then sets the test's own; the finally block puts
            // the saved pair back.
            var (wasOnline, wasClient) = (FTemporaryOnlineLicencing.Settings.Online, FEnvironment.Commons.ClientId);
            (FTemporaryOnlineLicencing.Settings.Online, FEnvironment.Commons.ClientId) = (online, clientId);
            var module = new ForteModule();
            try
            {
                Assert.True(module.Prepare().Success);
                Assert.True(module.CreateDalPlugin().Success);
                body(module);
            }
            finally
            {
                // Restores the test's mode before Unprepare, so it runs under the same mode as
                // Prepare did.
                FTemporaryOnlineLicencing.Settings.Online = online;
                module.Unprepare();
                (FTemporaryOnlineLicencing.Settings.Online, FEnvironment.Commons.ClientId) = (wasOnline, wasClient);
            }
        }

        /// <summary>
        /// Counts of the five handler lists: firm logged on, firm logged off, user logged on,
        /// offline licence changed, online licence changed.
        /// </summary>
        private static (int, int, int, int, int) Handlers() => (FApplication.FirmLoggedOnHandlers.Count, FApplication.FirmLoggedOffHandlers.Count,
            FLoginService.UserLoggedOnHandlers.Count, FLicencing.LicenceChangedHandlers.Count, FOnlineLicencing.LicencingManager.LicenceChangedHandlers.Count);

        /// <summary>The module's element kinds, their operations, the operations secured in them, the admin role, the module right.</summary>
        private static (int, int, int, bool, bool) Held()
        {
            // The module's element kinds are found by module code; their GUIDs scope the counts
            // below.
            var kinds = FElementKind.ElementKinds.Where(k => k.ModuleCode == Defs.ModuleCode).Select(k => k.Id.GuidId).ToList();
            // The module right is matched both by its GUID and by belonging to the
            // permissions-to-modules element kind.
            return (kinds.Count, FEKOperations.Operations.Count(o => kinds.Contains(o.ElementKindId.GuidId)),
                FPermissions.SecuredElementKinds.Where(s => kinds.Contains(s.ElementKindGuid)).Sum(s => s.Operations.Count),
                FRoles.Roles.Any(r => r.Id.GuidId == new Guid(Defs.ModuleAdminRoleGuid)),
                FEKOperations.Operations.Any(o => o.Id.GuidId == Defs.ModuleRightGUID && o.ElementKindId.GuidId == FPermissions.PERMISSIONS_TO_MODULES_ELEMENTKIND_GUID));
        }

        private static string[] Shortcuts()
        {
            // Shortcuts of every operation in the module's kinds, sorted ordinally so the result
            // depends neither on storage order nor on culture.
            var kinds = FElementKind.ElementKinds.Where(k => k.ModuleCode == Defs.ModuleCode).Select(k => k.Id.GuidId).ToList();
            return FEKOperations.Operations.Where(o => kinds.Contains(o.ElementKindId.GuidId)).Select(o => o.Shortcut).OrderBy(s => s, StringComparer.Ordinal).ToArray();
        }
    }
}
