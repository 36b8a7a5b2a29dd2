/*
 * Acts as the manufacturing module's plug-in for the host module framework. It supplies the
 * module's identity and DAL plug-in, installs, upgrades and uninstalls its permissions and SQL
 * views, and enforces licensing while the application runs. Install runs the base install and
 * then, for a target system version of 19.10 or later, the rights and view scripts. Upgrade runs
 * each versioned permission step whose threshold falls between the current and target system
 * version. InternalPrepare registers the supported versions and subscribes to licence, login and
 * firm events, picking online or offline licensing by the same setting InternalUnprepare reads
 * when it unsubscribes. The two licence checks share the static _lock, and a blocking licence
 * state logs the firm off.
 */
using Forte.ForteVersions;
using Sage.PL.Functionality;
using Sage.PL.Tools;
using Symfonia.Common.Application;
using Symfonia.Common.DAL;
using Symfonia.Common.Defs;
using Symfonia.Common.Essets;
using Symfonia.Common.Licencing;
using Symfonia.Common.StructTree.Struct;
using Symfonia.Common.Users;
using Symfonia.Modules.Administration;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Resources;

namespace Sage.PL.Manufacturing.Module
{
    /// <summary>
    /// Obiekt typu <see cref="ForteModule"/> rozszerza klasę <see cref="ForteAdminModule"/> o źpecyficzne
    /// operacje, związane z modułem zarzadzania produkcją.
    /// </summary>
    public sealed class ForteModule : ForteAdminModule, IModuleIndexesSettings
    {
        /// <summary>
        /// Set only in CreatePluginInstance. GetConnection and GetSAConnection read through this
        /// field, so reading either property before that method has run dereferences null.
        /// </summary>
        private MFForteDalPlugin dalPlugin;
        /// <summary>
        /// Shared by all instances and by both CheckLicenceOnLogon and CheckLicenceAfterChange. The
        /// object is the monitor for their lock statements, and its State flag marks a check in
        /// progress. Monitor locks are re-entrant for the owning thread, so the flag is what stops
        /// a nested call on the same thread from starting a second check.
        /// </summary>
        private static BoolLock _lock = new BoolLock(false);

        /// <summary>
        /// Zdarzenie wywoływane po sprawdzeniu zmiany licencji.
        /// </summary>
        public static event NotifyEventHandler LicencingChanged;

        #region PZF 2023.1

        /// <summary>
        /// Set to true near the end of FApplication_FirmLoggedOn, after offline licence
        /// registration (or in online mode, without it). Nothing shown here sets it back to false.
        /// </summary>
        private bool _moduleRegister = false;

        /// <summary>
        /// 2023.1 permission step, called from UpgradeModule when the system version crosses
        /// 23.10.1.0. It adds one copy-and-cancel operation to the receipt group and two
        /// price-update operations to the cards group.
        /// </summary>
        private IResult UpgradeModuleTo20231()
        {
            // The caption names the step. Errors from both Install calls, and any exception, are
            // collected in this result.
            var result = new CResult("Konwersja PZF do wersji 2023.1");

            // Dodaje nowe uprawnienie
            try
            {
                // Tworzy listę z operacjami do grupy uprawnień
                var listOperation = new List<IOperation>();

                // The shortcut is Defs.ModuleCode followed by a fixed suffix, and the same text is
                // passed as both name and description.
                var op1 = new COperation(Defs.ModuleCode + "ReceiptCopyAndDelete", "Lista: Kopiowanie i anulowanie karty", "Lista: Kopiowanie i anulowanie karty");
                listOperation.Add(op1);

                // Aktualizacja grupy uprawnień
                result.CheckAndVerify(FOPermissions.Install(new Guid(Defs.PermissionGrupReceiptId), Defs.ModuleCode, Defs.PermissionGrupReceiptName, listOperation));

                #region Aktualizacja uprawnień

                // Lista operacji do aktualizacji
                var listOperations = new List<IOperation>();

                // Both price-update operations go into one list, so a single Install call adds
                // them to the cards group, which is identified by its GUID and name from Defs.
                var op2 = new COperation(Defs.ModuleCode + "OperationsPriceUpdateInTechnology", "Operacje: Aktualizacja ceny w technologii", "Operacje: Aktualizacja ceny w technologii");
                var op3 = new COperation(Defs.ModuleCode + "AdditionalCostsPriceUpdateInTechnology", "Koszty dodatkowe: Aktualizacja ceny w technologii", "Koszty dodatkowe: Aktualizacja ceny w technologii");

                listOperations.Add(op2);
                listOperations.Add(op3);

                // Grupa uprawnień: karty
                result.CheckAndVerify(FOPermissions.Install(new Guid(Defs.PermissionGrupCardsId), Defs.ModuleCode, Defs.PermissionGrupCardsName, listOperations));

                #endregion Aktualizacja uprawnień
            }
            catch (Exception ex)
            {
                // An exception from the first Install call ends the try block, so the cards group
                // is then not updated. The step reports the exception in its result and does not
                // rethrow it.
                result.Add(ex);
            }

            return result;
        }

        #endregion PZF 2023.1

        #region PZF 2021

        /// <summary>
        /// Wykonuje aktualizację do wersji 2021 modułu PZF.
        /// </summary>
        /// <returns><see cref="IResult"/> Wynik operacji</returns>
        private IResult UpgradeModuleTo2021()
        {
            // 2021 step, run when the system version crosses 21.0.2.0. It adds the order-closing
            // operation to the work-order group first, then the calculation operation to the
            // receipt group.
            var result = new CResult("Konwersja PZF do wersji 2021");

            #region Dodaje nowe uprawnienia

            try
            {
                // Tworzy listę z operacjami do grupy uprawnień
                var listOperation = new List<IOperation>();

                var op1 = new COperation(Defs.ModuleCode + "OrderClosePermission", "Dokumenty: uprawnienie do zamykania zleceń gdy nie ma pobrań", "Dokumenty: uprawnienie do zamykania zleceń gdy nie ma pobrań");
                listOperation.Add(op1);

                // Aktualizacja grupy uprawnień
                result.CheckAndVerify(FOPermissions.Install(new Guid(Defs.PermissionGrupWorkOrderId), Defs.ModuleCode, Defs.PermissionGrupWorkOrderName, listOperation));

                // Dodanie uprawnienia do kalkulacji
                #region Kalkulacja

                // Tworzy listę z operacjami do grupy uprawnień
                var listProductionOperationTypeOperation = new List<IOperation>();

                // The calculation operation also uses one text for both name and description, and
                // it goes into the receipt group, not the work-order group updated above.
                var type1 = new COperation(Defs.ModuleCode + "ReceiptCalculation", "Kalkulacja", "Kalkulacja");
                listProductionOperationTypeOperation.Add(type1);

                // Aktualizacja grupy uprawnień
                result.CheckAndVerify(FOPermissions.Install(new Guid(Defs.PermissionGrupReceiptId), Defs.ModuleCode, Defs.PermissionGrupReceiptName, listProductionOperationTypeOperation));
                #endregion
            }
            catch (Exception ex)
            {
                result.Add(ex);
            }
            #endregion

            return result;
        }

        #endregion

        #region PZF 2020.5

        /// <summary>
        /// Wykonuje aktualizację do wersji 2020.5 modułu PZF.
        /// </summary>
        /// <returns><see cref="IResult"/> Wynik operacji</returns>
        private IResult UpgradeModuleTo20205()
        {
            // 2020.5 step, run when the system version crosses 20.50.1.0. It saves the API
            // permission element kind and secures two API operations on it, following the same
            // pattern as InstallGlobalOperations but for a single hand-built group.
            var result = new CResult("Konwersja PZF do wersji 2020.5");

            #region Aktualizacja uprawnień

            try
            {
                #region Aktualizacja istniejących uprawnień

                // Uprawnienia do obsługi API
                var dicOperations = new Dictionary<object, string>();
                // Maps a group name to its operations (key = operation key, value = display text),
                // with a parallel map from group name to GUID. Both hold only
                // Defs.PermissionGrupAPIName, so the loop below runs once.
                var dicPermissionsModuleForClientAPI = new Dictionary<string, IDictionary<object, string>>();
                var dicPermissionsIds = new Dictionary<string, Guid>();

                dicOperations.Add(PermissionOperation.API_scripting, "Obsługa CSharpScript");
                dicOperations.Add(PermissionOperation.API_WindowControls, "Dodawanie własnych okien i kontrolek");
                dicPermissionsModuleForClientAPI.Add(Defs.PermissionGrupAPIName, dicOperations);
                dicPermissionsIds.Add(Defs.PermissionGrupAPIName, new Guid(Defs.PermissionGrupAPIId));

                // Dla listy uprawnień do funkcjonalności modułu MF,
                foreach (var pair in dicPermissionsModuleForClientAPI)
                {
                    // The element kind's code is Defs.ModuleCode plus the group name and its name
                    // is the group name. Its GUID is overwritten with the group's fixed id, so
                    // every run addresses the same tree element.
                    var kind = new CElementKind(Defs.ModuleCode + pair.Key, pair.Key, Defs.ModuleCode);
                    kind.Id.GuidId = dicPermissionsIds[pair.Key];

                    // Zapisz element drzewa
                    result.AddAndVerify(FElementKind.SaveElementKind(kind));

                    // Nowa lista operacji dla  elementu
                    List<IOperation> operations = new List<IOperation>();

                    // Dla listy operacji
                    foreach (var keyVal in pair.Value)
                        operations.Add(new COperation(Defs.ModuleCode + keyVal.Key,
                            keyVal.Value,
                            keyVal.Value));

                    // Nadanie nowych praw dla operacji dostępu do API
                    result.CheckAndVerify(FPermissions.SecureElementKind(kind, FEssets.AllDataSetName, string.Empty,
                        out _, out _, operations));
                }

                #endregion Aktualizacja istniejących uprawnień
            }
            catch (Exception ex)
            {
                result.Add(ex);
            }

            #endregion Aktualizacja uprawnień

            return result;
        }

        #endregion PZF 2020.5

        #region PZF 2020.1

        /// <summary>
        /// Wykonuje aktualizację do wersji 2020.1 modułu PZF.
        /// </summary>
        /// <returns><see cref="IResult"/> Wynik operacji</returns>
        private IResult UpgradeModuleTo20201()
        {
            // 2020.1 step, run when the system version crosses 20.10.2.0. It first secures the
            // three print operations on the prints element kind, then adds the traceability and
            // send-to-cooperants operations to the work-order group.
            var result = new CResult("Konwersja PZF do wersji 2020.1");

            #region Aktualizacja uprawnień

            try
            {
                #region Aktualizacja istniejących uprawnień

                // Uprawnienia do wydruków
                var dicOperations = new Dictionary<object, string>();
                // Same group-to-operations layout as the 2020.5 step, here holding only the prints
                // group and its fixed GUID.
                var dicPermissionsModuleForClientPrints = new Dictionary<string, IDictionary<object, string>>();
                var dicPermissionsIds = new Dictionary<string, Guid>();

                // Keys are PermissionOperation values. The loop below appends each key's string
                // form to Defs.ModuleCode to build the stored shortcut.
                dicOperations.Add(PermissionOperation.PrintsAdd, "Wydruki: dodawanie");
                dicOperations.Add(PermissionOperation.PrintsRemove, "Wydruki: usuwanie");
                dicOperations.Add(PermissionOperation.PrintsEdit, "Wydruki: edycja");
                dicPermissionsModuleForClientPrints.Add(Defs.PermissionGrupPrintsName, dicOperations);
                dicPermissionsIds.Add(Defs.PermissionGrupPrintsName, new Guid(Defs.PermissionGrupPrintsId));

                // Dla listy uprawnień do funkcjonalności modułu MF,
                foreach (var pair in dicPermissionsModuleForClientPrints)
                {
                    var kind = new CElementKind(Defs.ModuleCode + pair.Key, pair.Key, Defs.ModuleCode);
                    kind.Id.GuidId = dicPermissionsIds[pair.Key];

                    // Zapisz element drzewa
                    result.AddAndVerify(FElementKind.SaveElementKind(kind));

                    // Nowa lista operacji dla  elementu
                    List<IOperation> operations = new List<IOperation>();

                    // Dla listy operacji
                    foreach (var keyVal in pair.Value)
                        operations.Add(new COperation(Defs.ModuleCode + keyVal.Key,
                            keyVal.Value,
                            keyVal.Value));

                    // Nadanie praw dla operacji
                    result.CheckAndVerify(FPermissions.SecureElementKind(kind, FEssets.AllDataSetName, string.Empty,
                        out _, out _, operations));
                }

                #endregion Aktualizacja istniejących uprawnień

                #region Dodanie nowych uprawnień

                // Tworzy listę z operacjami do grupy uprawnień
                var listOperation = new List<IOperation>();

                // op2 is added before op1, so Install receives send-to-cooperants first and
                // traceability second.
                var op1 = new COperation(Defs.ModuleCode + "OrderTraceability", "Dokumenty: szczegółowa kontrola dostaw", "Dokumenty: szczegółowa kontrola dostaw");
                var op2 = new COperation(Defs.ModuleCode + "OrderSendToCooperants", "Przesyłanie do kooperanta", "Przesyłanie do kooperanta");
                listOperation.Add(op2);
                listOperation.Add(op1);

                // Aktualizacja grupy uprawnień
                result.CheckAndVerify(FOPermissions.Install(new Guid(Defs.PermissionGrupWorkOrderId), Defs.ModuleCode,
                    Defs.PermissionGrupWorkOrderName, listOperation));

                #endregion Dodanie nowych uprawnień
            }
            catch (Exception ex)
            {
                result.Add(ex);
            }

            #endregion Aktualizacja uprawnień

            return result;
        }

        #endregion PZF 2020.1

        #region PZF 2019.1

        /// <summary>
        /// Wykonuje aktualizację do wersji 2019.1 modułu PZF.
        /// </summary>
        /// <returns><see cref="IResult"/> Wynik operacji</returns>
        private IResult UpgradeModuleTo20191()
        {
            // 2019.1 step, run when the system version crosses 19.10.0.0. It secures four
            // attachment operations (add, remove, edit, view) on the attachments element kind,
            // then adds the planning-reports menu operation to the planning group.
            var result = new CResult("Konwersja PZF do wersji 2019.1");

            #region Aktualizacja uprawnień

            try
            {
                #region Aktualizacja istniejących uprawnień

                // Uprawnienia do załączników
                var dicOperations = new Dictionary<object, string>();
                var dicPermissionsModuleForClientAttachments = new Dictionary<string, IDictionary<object, string>>();
                var dicPermissionsIds = new Dictionary<string, Guid>();

                dicOperations.Add(PermissionOperation.AttachmentsAdd, "Załączniki: dodawanie");
                dicOperations.Add(PermissionOperation.AttachmentsRemove, "Załączniki: usuwanie");
                dicOperations.Add(PermissionOperation.AttachmentsEdit, "Załączniki: edycja");
                dicOperations.Add(PermissionOperation.AttachmentsView, "Załączniki: podgląd");
                dicPermissionsModuleForClientAttachments.Add(Defs.PermissionGrupAttachmentsName, dicOperations);
                dicPermissionsIds.Add(Defs.PermissionGrupAttachmentsName, new Guid(Defs.PermissionGrupAttachmentsId));

                // Dla listy uprawnień do funkcjonalności modułu MF,
                foreach (var pair in dicPermissionsModuleForClientAttachments)
                {
                    var kind = new CElementKind(Defs.ModuleCode + pair.Key, pair.Key, Defs.ModuleCode);
                    kind.Id.GuidId = dicPermissionsIds[pair.Key];

                    // Zapisz element drzewa
                    result.AddAndVerify(FElementKind.SaveElementKind(kind));

                    // Nowa lista operacji dla  elementu
                    List<IOperation> operations = new List<IOperation>();

                    // Dla listy operacji
                    foreach (var keyVal in pair.Value)
                        operations.Add(new COperation(Defs.ModuleCode + keyVal.Key,
                            keyVal.Value,
                            keyVal.Value));

                    // Nadanie praw dla operacji
                    result.CheckAndVerify(FPermissions.SecureElementKind(kind, FEssets.AllDataSetName, string.Empty,
                        out _, out _, operations));
                }

                #endregion Aktualizacja istniejących uprawnień

                #region Dodanie nowych uprawnień

                // Tworzy listę z operacjami do grupy uprawnień
                var listOperation = new List<IOperation>();

                // Unlike the other added operations, this shortcut suffix comes from
                // Defs.MenuPlanningReports rather than a literal string.
                var op1 = new COperation(Defs.ModuleCode + Defs.MenuPlanningReports, "Menu: Planowanie w panelu meldunkowym", "Menu: Planowanie w panelu meldunkowym");
                listOperation.Add(op1);

                // Aktualizacja grupy uprawnień
                result.CheckAndVerify(FOPermissions.Install(new Guid(Defs.PermissionGrupPlanningId), Defs.ModuleCode,
                    Defs.PermissionGrupPlanningName, listOperation));

                #endregion Dodanie nowych uprawnień
            }
            catch (Exception ex)
            {
                result.Add(ex);
            }

            #endregion Aktualizacja uprawnień

            return result;
        }

        #endregion PZF 2019.1

        #region DAL.dll

        /// <summary>
        /// Creates the module's DAL plug-in, stores it in dalPlugin for the connection properties,
        /// and returns the same object through the out parameter. If construction throws, the out
        /// value stays null and the exception is returned in the result.
        /// </summary>
        protected override IResult CreatePluginInstance(out IDALPlugin pluginInstance)
        {
            const string functionName = "ManufacturingModule.CreatePluginInstance";
            CResult result = new CResult(functionName);
            pluginInstance = null;
            try
            {
                dalPlugin = new MFForteDalPlugin();
                pluginInstance = dalPlugin;
            }
            catch (Exception e)
            {
                result.Add(e);
            }
            return result;
        }

        /// <summary>
        /// Plain connection taken from the DAL plug-in. It needs CreatePluginInstance to have run
        /// first.
        /// </summary>
        public SqlConnection GetConnection
        {
            get
            {
                return dalPlugin.GetConnection;
            }
        }

        /// <summary>
        /// SA connection from the DAL plug-in. InstallViewsPZF executes the view scripts through
        /// it.
        /// </summary>
        public SqlConnection GetSAConnection
        {
            get
            {
                return dalPlugin.GetSAConnection;
            }
        }

        #endregion
        /// <summary>
        /// Właściwość określa nazwę modułu wykorzystywaną w interfejsie użytkownika.
        /// </summary>
        public override string ForteModuleName
        {
            // Module name from Defs. ModuleName and ModuleDesc both return this same value, so the
            // module's name and description are identical.
            get { return Defs.ModuleName; }
        }

        /// <summary>
        /// Metoda zwraca nazwę modułu.
        /// </summary>
        /// <returns></returns>
        protected override string ModuleName()
        {
            return ForteModuleName;
        }

        /// <summary>
        /// Metoda zwraca opis modułu.
        /// </summary>
        /// <returns></returns>
        protected override string ModuleDesc()
        {
            return ForteModuleName;
        }

        /// <summary>
        /// Metoda zwraca unikalny identyfikator GUID modułu.
        /// </summary>
        /// <returns></returns>
        protected override string ModuleGuid()
        {
            // Returned as text, and InternalPrepare parses it with new Guid, so it must be a valid
            // GUID string.
            return Defs.ModuleUniqueId;
        }

        /// <summary>
        /// Nadpisana właściwość zwraca kod modułu.
        /// </summary>
        public override string ModuleCode
        {
            get { return Defs.ModuleCode; }
        }

        /// <summary>
        /// Nadpisana właściwość zwraca wersję modułu.
        /// </summary>
        public override Version ModuleVersion
        {
            // Version of the assembly containing this class, the same value InternalPrepare
            // registers as BinariesVersion.
            get { return GetType().Assembly.GetName().Version; }
        }

        /// <summary>
        /// Builds a new one-element list on each read, holding the index settings text from the
        /// Resources.Indexes.IndexesSettings resource.
        /// </summary>
        public List<string> IndexesSettings
        {
            get
            {
                return new List<string> { Resources.Indexes.IndexesSettings.mf_IndexesSettings };
            }
        }

        /// <summary>
        /// Metoda zwraca moduły, od których zależy moduł (HMF).
        /// </summary>
        /// <returns></returns>
        protected override ICollection<ModuleDependency> GetDependentOnModules()
        {
            // Declares a single dependency: this module depends on the module identified by
            // Defs.HMFUniqueId.
            return new[]
                       {
                           new ModuleDependency(this, Defs.HMFUniqueId)
                       };
        }

        protected override IResult InstallModule(IModuleInstallParams args)
        {
            CResult result = new CResult("Manufacturing.InstallModule");
            try
            {
                if (result.Check(base.InstallModule(args)).Error)
                    return result;

                // The cast requires args.TargetVersion to implement IRegisteredModuleVersion.
                // Otherwise the InvalidCastException is caught below and returned as an error.
                if (((IRegisteredModuleVersion)args.TargetVersion).SystemVersion
                    >= new Version(19, 10, 0, 0))
                {
                    result.CheckAndVerify(InstallModuleRights());
                    result.CheckAndVerify(InstallViewsPZF());
                }
            }
            catch (Exception e)
            {
                result.Add(e);
            }
            return result;
        }

        /// <summary>
        /// Executes every SQL script held in the InstallModule resource set against the SA
        /// connection. SqlCommand cannot run a script containing batch separators, so each resource
        /// value is split into batches and the batches run one after another on one command object.
        /// </summary>
        private IResult InstallViewsPZF()
        {
            const string functionName = "Manufacturing.InstallViews";
            CResult result = new CResult(functionName);
            try
            {
                ResourceManager rm = new ResourceManager(typeof(Resources.InstallModule.InstallModule));
                // Loads resources for the current UI culture, creating the set if needed and
                // falling back to parent cultures, so the neutral scripts are used when no
                // localized set exists.
                ResourceSet resourceSet = rm.GetResourceSet(CultureInfo.CurrentUICulture, true, true);

                foreach (DictionaryEntry entry in resourceSet)
                {
                    // String.Split with a string separator cuts at every occurrence of the exact,
                    // case-sensitive text GO and drops the separator from the pieces.
                    string[] sqlBatches = entry.Value.ToString().Split(new[] { "GO" }, StringSplitOptions.None);

                    using (SqlCommand cmd = new SqlCommand())
                    {
                        // The connection belongs to the DAL plug-in. It is opened here if needed
                        // and left open, because the using block disposes only the command.
                        cmd.Connection = GetSAConnection;
                        if (cmd.Connection.State != ConnectionState.Open)
                            cmd.Connection.Open();

                        foreach (var sqlBatch in sqlBatches)
                        {
                            cmd.CommandText = sqlBatch;
                            // The first failing batch throws and ends the whole method: later
                            // batches and later resources are skipped, and the exception is
                            // returned in the result.
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                result.Add(e);
            }
            return result;
        }

        protected override IResult UpgradeModule(IModuleUpgradeParams args)
        {
            CResult result = new CResult(base.UpgradeModule(args));
            try
            {
                // Thresholds are system versions compared with System.Version ordering, where each
                // part is compared numerically, so 19.9 sorts below 19.10.
                if (((IRegisteredModuleVersion)args.CurrentVersion).SystemVersion < new Version(19, 10, 0, 0)
                    && ((IRegisteredModuleVersion)args.TargetVersion).SystemVersion >= new Version(19, 10, 0, 0))
                    result.CheckAndVerify(UpgradeModuleTo20191());

                if (((IRegisteredModuleVersion)args.CurrentVersion).SystemVersion < new Version(20, 10, 2, 0)
                    && ((IRegisteredModuleVersion)args.TargetVersion).SystemVersion >= new Version(20, 10, 2, 0))
                    result.CheckAndVerify(UpgradeModuleTo20201());

                if (((IRegisteredModuleVersion)args.CurrentVersion).SystemVersion < new Version(20, 50, 1, 0)
                    && ((IRegisteredModuleVersion)args.TargetVersion).SystemVersion >= new Version(20, 50, 1, 0))
                    result.CheckAndVerify(UpgradeModuleTo20205());

                if (((IRegisteredModuleVersion)args.CurrentVersion).SystemVersion < new Version(21, 0, 2, 0)
                    && ((IRegisteredModuleVersion)args.TargetVersion).SystemVersion >= new Version(21, 0, 2, 0))
                    result.CheckAndVerify(UpgradeModuleTo2021());

                if (((IRegisteredModuleVersion)args.CurrentVersion).SystemVersion < new Version(23, 10, 1, 0)
                    && ((IRegisteredModuleVersion)args.TargetVersion).SystemVersion >= new Version(23, 10, 1, 0))
                    result.CheckAndVerify(UpgradeModuleTo20231());
            }
            catch (Exception e)
            {
                result.Add(e);
            }

            return result;
        }

        /// <summary>
        /// Uninstall only removes this module's rights: the result of UninstallModuleRights is
        /// returned directly, and no base uninstall is called here.
        /// </summary>
        protected override IResult UninstallModule(IModuleInstallParams args)
        {
            return CResult.New("Deinstalacja modułu Zarządzania Produkcją").Check(UninstallModuleRights());
        }

        #region Init

        /// <summary>
        /// Metoda wykonuje operacje wymagane podczas inicjalizacji modułu.
        /// </summary>
        /// <returns>Wynikiem operacji inicjalizacji modułu jest obiekt typu <see cref="IResult"/>.</returns>
        public override IResult InternalPrepare()
        {
            // Builds on the base preparation and returns at once if it failed, so in that case
            // nothing is registered and no handler is attached.
            CResult result = new CResult(base.InternalPrepare());
            if (!result.Success)
                return result;

            try
            {
                // Assembly version, registered below as this module's binaries version.
                var version = GetType().Assembly.GetName().Version;

                #region Rejestracja wersji NW

                // Each tuple uses the same system version as both items. The definition also
                // carries the module GUID, code, name, the first system version and the binaries
                // version. An error here returns before any event handler is attached.
                if (result.Check(Sage.PL.Tools.VersionManagement.RegisterModulesVersions(new ModuleVersionDefinition[] {
                    new ModuleVersionDefinition(new[] {
                        new Tuple<Version, Version>(FForteVersions.SystemVersion_SymfoniaERP_2023_1,FForteVersions.SystemVersion_SymfoniaERP_2023_1),
                        new Tuple<Version, Version>(FForteVersions.SystemVersion_SymfoniaERP_2023,FForteVersions.SystemVersion_SymfoniaERP_2023),
                        new Tuple<Version, Version>(FForteVersions.SystemVersion_SymfoniaERP_2022_20,FForteVersions.SystemVersion_SymfoniaERP_2022_20),
                        new Tuple<Version, Version>(FForteVersions.SystemVersion_SymfoniaERP_KIP_2022_1,FForteVersions.SystemVersion_SymfoniaERP_KIP_2022_1),
                        new Tuple<Version, Version>(FForteVersions.SystemVersion_SymfoniaERP_KIP_2022,FForteVersions.SystemVersion_SymfoniaERP_KIP_2022),
                        new Tuple<Version, Version>(FForteVersions.SystemVersion_SymfoniaERP_KIP_2021_3,FForteVersions.SystemVersion_SymfoniaERP_KIP_2021_3),
                        new Tuple<Version, Version>(FForteVersions.SystemVersion_SymfoniaERP_KIP_2021_2,FForteVersions.SystemVersion_SymfoniaERP_KIP_2021_2),
                        new Tuple<Version, Version>(FForteVersions.SystemVersion_SymfoniaERP_2021_1_A,FForteVersions.SystemVersion_SymfoniaERP_2021_1_A),
                        new Tuple<Version, Version>(FForteVersions.SystemVersion_SymfoniaERP_KIP_2021_1,FForteVersions.SystemVersion_SymfoniaERP_KIP_2021_1),
                        new Tuple<Version, Version>(FForteVersions.SystemVersion_SymfoniaERP_KIP_2021_A,FForteVersions.SystemVersion_SymfoniaERP_KIP_2021_A),
                        new Tuple<Version, Version>(FForteVersions.SystemVersion_SymfoniaERP_KIP_2021,FForteVersions.SystemVersion_SymfoniaERP_KIP_2021),
                        new Tuple<Version, Version>(FForteVersions.SystemVersion_SymfoniaERP_KIP_2020_5,FForteVersions.SystemVersion_SymfoniaERP_KIP_2020_5),
                        new Tuple<Version, Version>(FForteVersions.SystemVersion_SymfoniaERP_KIP_2020_4,FForteVersions.SystemVersion_SymfoniaERP_KIP_2020_4),
                        new Tuple<Version, Version>(FForteVersions.SystemVersion_SymfoniaERP_KIP_2020_2,FForteVersions.SystemVersion_SymfoniaERP_KIP_2020_2),
                        new Tuple<Version, Version>(FForteVersions.SystemVersion_SymfoniaERP_KIP_2020_1,FForteVersions.SystemVersion_SymfoniaERP_KIP_2020_1),
                        new Tuple<Version, Version>(FForteVersions.SystemVersion_SymfoniaERP_KIP_2020,FForteVersions.SystemVersion_SymfoniaERP_KIP_2020),
                        new Tuple<Version, Version>(FForteVersions.SystemVersion_SymfoniaERP_PZF_2019_2a,FForteVersions.SystemVersion_SymfoniaERP_PZF_2019_2a),
                        new Tuple<Version, Version>(FForteVersions.SystemVersion_SymfoniaERP_KIP_2019_2,FForteVersions.SystemVersion_SymfoniaERP_KIP_2019_2),
                        new Tuple<Version, Version>(FForteVersions.SystemVersion_SymfoniaERP_KIP_2019_1,FForteVersions.SystemVersion_SymfoniaERP_KIP_2019_1),
                        new Tuple<Version, Version>(FForteVersions.SystemVersion_SymfoniaERP_2019_b,FForteVersions.SystemVersion_SymfoniaERP_2019_b),
                        new Tuple<Version, Version>(FForteVersions.SystemVersion_SymfoniaERP_KIP_2019_a,FForteVersions.SystemVersion_SymfoniaERP_KIP_2019_a),
                        new Tuple<Version, Version>(FForteVersions.SystemVersion_SymfoniaERP_KIP_2018_2a,FForteVersions.SystemVersion_SymfoniaERP_KIP_2018_2a),
                    }
                    )
                    {
                        // ModuleGuid() text is parsed here, so an invalid GUID string throws and
                        // is caught below as a preparation error.
                        Id                    = new Guid(ModuleGuid()),
                        Code                  = ModuleCode,
                        Name                  = ForteModuleName,
                        CanDisable            = true,
                        LinkedModulesCodes    = null,
                        FirstSystemVersion    = FForteVersions.SystemVersion_SymfoniaERP_2015,
                        BinariesVersion     = version
                    }
                }))
                 .Error)
                    return result;

                #endregion Rejestracja wersji NW

                #region Rejestracja licencji i inicjalizacja dekoratora

                // Jeżeli online
                if (FTemporaryOnlineLicencing.Settings.Online)
                {
                    // In online mode only the online licence manager's change event is watched.
                    // Functionality operations and roles are defined only in the offline branch
                    // below.
                    FOnlineLicencing.LicencingManager.LicenceChanged += LicencingManager_LicenceChanged;
                }
                // Jeżeli offline
                else
                {
                    // Rejestracja operacji funkcjonalności
                    if (result.Check(_DefineFunctionalityOperations()).Error)
                        return result;

                    // Rejestracja rol
                    if (result.Check(_DefineFunctionalityRoles()).Error)
                        return result;

                    // Rejestrujemy przełącznik licencji
                    FLicencing.LicenceChanged += FLicencing_LicenceChanged;
                }

                #endregion Rejestracja licencji i inicjalizacja dekoratora

                #region FLoginService.UserLoggedOn

                // The login and firm handlers are attached in both modes, and InternalUnprepare
                // detaches the same three.
                FLoginService.UserLoggedOn += FLoginService_UserLoggedOn;

                #endregion FLoginService.UserLoggedOn

                #region FApplication.FirmLoggedOn

                // Firm logon is where offline licence registration takes place, in
                // FApplication_FirmLoggedOn.
                FApplication.FirmLoggedOn += FApplication_FirmLoggedOn;

                #endregion FApplication.FirmLoggedOn

                #region FApplication.FirmLoggedOff

                // Firm logoff undoes the offline licence registration made at firm logon.
                FApplication.FirmLoggedOff += FApplication_FirmLoggedOff;

                #endregion FApplication.FirmLoggedOff
            }
            catch (Exception e)
            {
                result.Add(e);
            }
            return result;
        }

        /// <summary>
        /// Metoda definiuje operacje dla funkcjonalności.
        /// </summary>
        private static IResult _DefineFunctionalityOperations()
        {
            const string functionName = "_DefineFunctionalityOperations";

            CResult result = new CResult(functionName);

            Dictionary<string, IDictionary<object, string>> dicOperationsModuleForClientCommon;
            Dictionary<string, Guid> dicOperationsIdsCommon;
            // Both maps come from Permissions.GetMFOperations, the same source
            // InstallGlobalOperations installs from.
            Permissions.GetMFOperations(out dicOperationsModuleForClientCommon, out dicOperationsIdsCommon);

            // Binds five operations picked from that map, plus one menu operation, to the schedule
            // functionality. The menu operation is built directly with Guid.Empty and the shortcut
            // Defs.ModuleCode + PLANNING_SCHEDULE rather than looked up in the map.
            result.Check(
                FFunctionality.DefineFunctionalityOperations(Sage.PL.Functionality.Functionality.Manufacturing_Schedule, new IOperation[]
                                                  {
                                                      Permissions.GetOperation(dicOperationsModuleForClientCommon,
                                                          PermissionOperation.PlanningMainScheduleEdit),
                                                      Permissions.GetOperation(dicOperationsModuleForClientCommon,
                                                          PermissionOperation.PlanningMainScheduleOptimize),
                                                      Permissions.GetOperation(dicOperationsModuleForClientCommon,
                                                          PermissionOperation.PlanningDueDateEdit),
                                                      Permissions.GetOperation(dicOperationsModuleForClientCommon,
                                                          PermissionOperation.OrderOperationsGlobalFinish),
                                                      Permissions.GetOperation(dicOperationsModuleForClientCommon,
                                                          PermissionOperation.OrderOperationsGlobalStart),

                                                      new COperation(Guid.Empty, Defs.ModuleCode + "PLANNING_SCHEDULE", "Menu: Harmonogram produkcji"),
                                                  }
                ));

            return result;
        }

        /// <summary>
        /// Metoda definiuje role dla funkcjonalności.
        /// </summary>
        private IResult _DefineFunctionalityRoles()
        {
            // Defines a single role for the manufacturing functionality: the module administrator,
            // identified by CIdentifier(-1, Defs.ModuleAdminRoleGuid). InstallModuleRights adds a
            // role with the same GUID and name, and UninstallModuleRights removes it by that GUID.
            CResult result = new CResult("_DefineFunctionalityRoles");
            result.Check(
                FFunctionality.DefineFunctionalityRoles(Sage.PL.Functionality.Functionality.Manufacturing,
                    new List<IRole> { new CRole(new CIdentifier(-1, new Guid(Defs.ModuleAdminRoleGuid)), "Administrator modułu Zarządzanie Produkcją", "Administrator modułu Zarządzanie Produkcją", true, true) }));
            return result;
        }

        #endregion Init

        #region Deinit

        /// <summary>
        /// Metoda wykonuje operacje wymagane podczas deinicjalizacji modułu.
        /// </summary>
        /// <returns>Wynikiem operacji deinicjalizacji modułu jest obiekt typu <see cref="IResult"/>.</returns>
        public override IResult InternalUnprepare()
        {
            // Mirrors InternalPrepare. It detaches the licence handler chosen by the same Online
            // setting, then the login and firm handlers, and only then runs the base unprepare. If
            // the Online setting changed after preparation, the handler detached here is not the
            // one that was attached.
            const string functionName = "ManufacturingAdminModule.InternalUnprepare";

            CResult result = new CResult(functionName);

            try
            {
                #region FLicencing.LicenceChanged

                // Jeżeli online
                if (FTemporaryOnlineLicencing.Settings.Online)
                {
                    FOnlineLicencing.LicencingManager.LicenceChanged -= LicencingManager_LicenceChanged;
                }
                // Jeżeli offline
                else
                {
                     FLicencing.LicenceChanged -= FLicencing_LicenceChanged;
                }
                #endregion FLicencing.LicenceChanged

                #region FLoginService.UserLoggedOn

                FLoginService.UserLoggedOn -= FLoginService_UserLoggedOn;

                #endregion FLoginService.UserLoggedOn

                #region FApplication.FirmLoggedOn

                FApplication.FirmLoggedOn -= FApplication_FirmLoggedOn;

                #endregion FApplication.FirmLoggedOn

                #region FApplication.FirmLoggedOff

                FApplication.FirmLoggedOff -= FApplication_FirmLoggedOff;

                #endregion FApplication.FirmLoggedOff

                // Base unprepare runs last, after this module's handlers are detached. An
                // exception thrown before this point skips it.
                result.CheckAndVerify(base.InternalUnprepare());
            }
            catch (Exception e)
            {
                result.Add(e);
            }
            return result;
        }

        #endregion Deinit

        /// <summary>
        /// Instaluje prawa do modułu zarządzania produkcją.
        /// </summary>
        /// <returns>Wynikiem instalacji praw modułu jets obiekt typu <see cref="IResult"/>.</returns>
        private IResult InstallModuleRights()
        {
            // Ensures the module-right operation identified by Defs.ModuleRightGUID exists, then
            // adds the administrator role and installs the global operations. A lookup error
            // returns before anything is changed.
            CResult result = CResult.New("ManufacturingAdminModule.InstallModuleRights");

            try
            {
                IOperation oper = null;
                result.Check(FEKOperations.GetOperation(new CIdentifier(Defs.ModuleRightGUID), out oper));

                if (!result.Success)
                    return result;

                // Not found: the operation is created with shortcut, name and description from
                // resources and attached to the element kind for module permissions. If that
                // element kind is not found, the operation is not added.
                if (oper == null)
                {
                    result.Check(FEKOperations.NewOperation(out oper));
                    oper.Id.GuidId = Defs.ModuleRightGUID;
                    oper.Shortcut = Resource.ModuleRightShortcut;
                    oper.Name = Resource.ModuleRightName;
                    oper.Description = Resource.ModuleRightDescription;

                    var operations = new List<IOperation>();
                    operations.Add(oper);

                    IElementKind elementKind = null;

                    result.Check(FElementKind.GetElementKindByGuid(FPermissions.PERMISSIONS_TO_MODULES_ELEMENTKIND_GUID, out elementKind));
                    if (result.Success)
                        if (elementKind != null)
                            result.Check(FEKOperations.AddOperation(operations, elementKind.Id));
                }
                else if (oper.Shortcut != Resource.ModuleRightShortcut)
                {
                    // Already present but with a different shortcut: shortcut, name and
                    // description are refreshed from resources. This keeps the stored shortcut
                    // equal to Resource.ModuleRightShortcut, which UninstallModuleRights uses to
                    // find the operation.
                    oper.Shortcut = Resource.ModuleRightShortcut;
                    oper.Name = Resource.ModuleRightName;
                    oper.Description = Resource.ModuleRightDescription;
                    FEKOperations.SaveOperation(oper);
                }

                // Name, description and GUID match the role defined in _DefineFunctionalityRoles.
                result.CheckAndVerify(FRoles.AddRole("Administrator modułu Zarządzanie Produkcją", "Administrator modułu Zarządzanie Produkcją", new Guid(Defs.ModuleAdminRoleGuid), true, true));

                // Dodanie operacji globalnych
                result.CheckAndVerify(InstallGlobalOperations());
            }
            catch (Exception e)
            {
                result.Add(e);
            }
            return result;
        }

        /// <summary>
        /// Reverses InstallModuleRights in the opposite order: global operations first, then the
        /// administrator role by its GUID, then the module-right operation.
        /// </summary>
        private IResult UninstallModuleRights()
        {
            CResult result = CResult.New("Deinstalacja praw do modułu Zarządzanie produkcją");

            try
            {
                // Deinstalacja praw do operacji globalnych.
                result.AddAndVerify(UninstallGlobalOperations());

                ICollection<IIdentifier> roleIds;
                result.AddAndVerify(FRoles.GetRolesIdsByGuids(new List<Guid> { new Guid(Defs.ModuleAdminRoleGuid) }, out roleIds));

                // RemoveRoles is called only when at least one role with the administrator GUID
                // was found.
                if (roleIds != null && roleIds.Count > 0)
                    result.AddAndVerify(FRoles.RemoveRoles(roleIds));

                IOperation oper = null;

                // Found by shortcut rather than GUID. Deletion then uses the operation's own id
                // and element kind id.
                result.AddAndVerify(FEKOperations.GetOperation(Resource.ModuleRightShortcut, out oper));

                if (oper != null)
                    result.AddAndVerify(FEKOperations.DeleteOperation(new List<IIdentifier> { oper.Id }, oper.ElementKindId));
            }
            catch (Exception e)
            {
                result.Add(e);
            }
            return result;
        }

        /// <summary>
        /// Installs every permission group returned by Permissions.GetMFOperations. For each group
        /// it saves an element kind whose code is Defs.ModuleCode plus the group name and whose
        /// GUID is the group's fixed id, then secures the group's operations on it for all data
        /// sets. An operation's shortcut is Defs.ModuleCode followed by its key's string form, and
        /// its display text serves as both name and description.
        /// </summary>
        public static IResult InstallGlobalOperations()
        {
            var result = new CResult($"{nameof(InstallGlobalOperations)}");

            try
            {
                /* Rejestracja elementu drzewa i operacji do warstw dostepu */
                Dictionary<string, IDictionary<object, string>> dicPermissionsModuleForClientAPI;
                Dictionary<string, Guid> dicPermissionsIds;
                Permissions.GetMFOperations(out dicPermissionsModuleForClientAPI, out dicPermissionsIds);

                /* Dla listy uprawnień do funkcjonalności modułu, */
                foreach (var pair in dicPermissionsModuleForClientAPI)
                {
                    var kind = new CElementKind(Defs.ModuleCode + pair.Key, pair.Key, Defs.ModuleCode);
                    // Throws KeyNotFoundException when a group name has no entry in the id map.
                    // The catch below records it, and groups not yet processed are skipped.
                    kind.Id.GuidId = dicPermissionsIds[pair.Key];
                    result.AddAndVerify(FElementKind.SaveElementKind(kind)); /* Zapisz element drzewa */

                    /* Nowa lista operacji dla  elementu */
                    List<IOperation> operations = new List<IOperation>();

                    /* Dla listy operacji */
                    foreach (var keyVal in pair.Value)
                        operations.Add(new COperation(Defs.ModuleCode + keyVal.Key,
                            keyVal.Value,
                            keyVal.Value));

                    /* Nadanie praw dla operacji */
                    result.CheckAndVerify(FPermissions.SecureElementKind(kind, FEssets.AllDataSetName, string.Empty,
                        out IIdentifier _, out IIdentifier _, operations));
                }
            }
            catch (Exception e)
            {
                result.Add(e);
            }

            return result;
        }

        /// <summary>
        /// Metoda deinstaluje prawa do wszystkich operacji globalnych.
        /// </summary>
        /// <returns>Wynikiem operacji deinstalacji jest obiekt typu <see cref="IResult"/>.</returns>
        private static IResult UninstallGlobalOperations()
        {
            // Undoes InstallGlobalOperations group by group. It finds each element kind by the
            // group's GUID, rebuilds the same shortcuts, reads those operations, unsecures them
            // for all data sets and removes the element kind. Groups whose element kind is not
            // found are skipped.
            var result = CResult.New("Deinstalacja operacji globalnych");

            try
            {
                /* Pobranie elementów drzewa i operacji do warstw dostepu */
                Dictionary<string, IDictionary<object, string>> dicPermissionsModuleForClientAPI;

                Dictionary<string, Guid> dicPermissionsIds;
                Permissions.GetMFOperations(out dicPermissionsModuleForClientAPI, out dicPermissionsIds);

                /* Dla listy uprawnień do funkcjonalności modułu, */
                foreach (var pair in dicPermissionsModuleForClientAPI)
                {
                    IElementKind kind;
                    result.AddAndVerify(FElementKind.GetElementKindByGuid(dicPermissionsIds[pair.Key], out kind));
                    if (kind != null)
                    {
                        // Shortcuts are built exactly as in InstallGlobalOperations, so the lookup
                        // reads back the operations that method created.
                        var ops = new List<string>();
                        /* Dla listy operacji */
                        foreach (var keyVal in pair.Value)
                            ops.Add(Defs.ModuleCode + keyVal.Key);

                        DREnumerable<COperation> readOperation;
                        result.AddAndVerify(FEKOperations.GetOperationsByShortcuts(ops, out readOperation));
                        // The enumerable is materialized once into a list for UnsecureElementKind.
                        var listOperation = readOperation.ToList();

                        result.AddAndVerify(FPermissions.UnsecureElementKind(kind, FEssets.AllDataSetName, listOperation));

                        // The element kind is removed only after its operations have been
                        // unsecured.
                        result.AddAndVerify(FElementKind.RemoveElementKind(kind.Id));
                    }
                }
            }
            catch (Exception e)
            {
                result.Add(e);
            }
            return result;
        }

        /// <summary>
        /// Offline licence-change handler. It runs CheckLicenceAfterChange only when the running
        /// client is this module and the changed licence number starts with Defs.ModuleCode. Any
        /// other change returns the new result without a check.
        /// </summary>
        private IResult FLicencing_LicenceChanged(object sender, LicenceChangedEventArgs args)
        {
            CResult result = new CResult("ManufacturingModule.FLicencing_LicenceChanged");

            // tylko dla licencji tego modułu
            string ClntId = FEnvironment.Commons.ClientId;
            if (ClntId.Equals(this.ModuleCode))
            {
                // this.ModuleCode returns Defs.ModuleCode, so both tests compare against the same
                // code.
                if (ClntId.Equals(this.ModuleCode) && args.Licence.LicenceNumber.StartsWith(Defs.ModuleCode))
                {
                    result.Check(CheckLicenceAfterChange());
                }
            }

            return result;
        }

        /// <summary>
        /// Online licence-change handler. It re-checks only when the client is this module and some
        /// user is logged in. The handler returns void, so the check's result goes to
        /// CResult.Verify.
        /// </summary>
        private void LicencingManager_LicenceChanged(object sender, Sage.PL.OnlineLicencing.Interfaces.Events.LicenceChangedEventArgs e)
        {
            string ClntId = FEnvironment.Commons.ClientId;
            if (ClntId.Equals(this.ModuleCode) && FLoginService.IsAnyUserLoggedIn())
            {
                CResult.Verify(CheckLicenceAfterChange());
            }
        }

        /// <summary>
        /// Runs the logon licence check only in online mode and only for this module's client. An
        /// exception thrown by CheckLicenceOnLogon is caught below and returned as an error.
        /// </summary>
        private IResult FLoginService_UserLoggedOn(object sender, EventArgs args)
        {
            CResult result = new CResult("ManufacturingModule.FLoginService_UserLoggedOn");
            try
            {
                if (FTemporaryOnlineLicencing.Settings.Online)
                    if (FEnvironment.Commons.ClientId.Equals(ModuleCode) && result.Check(CheckLicenceOnLogon()).Error)
                        return result;

                /* Nie ma na tym etapie rejestracji kompletnych informacji potrzebnych do poprawnej weryfikacji listy użytkowników
                 * prawa do licencji - np. wykonywane jest wylogowanie ze wszystkich aplikacji, co powoduje odmowę odnowienia
                 * rejestracji
                 *
                 * Przeniesiono rejestrację licencji do FApplication_FirmLoggedOn
                */
            }
            catch (Exception e)
            {
                result.Add(e);
            }

            return result;
        }

        /// <summary>
        /// In offline mode it checks the licence for this module's client, registers the licence
        /// with _LicenceEvent as callback, and registers _MFComponentsDescriber as decorator. In
        /// both modes it then marks the module registered and reports it as working. An error
        /// during offline registration returns before those last two steps.
        /// </summary>
        private IResult FApplication_FirmLoggedOn(object sender, EventArgs args)
        {
            CResult result = new CResult("ManufacturingModule.FApplication_FirmLoggedOn");
            try
            {
                IRegisteredModuleVersion modver;
                result.Check(FModulesVersions.GetRegisteredModuleVersion(ModuleCode, FModulesVersions.SystemVersion, out modver));

                if (!FTemporaryOnlineLicencing.Settings.Online)
                {
                    if (FEnvironment.Commons.ClientId.Equals(ModuleCode) && result.Check(CheckLicenceOnLogon()).Error)
                        return result;

                    CLicenceRegistration registration = null;

                    // The key Defs.ModuleCode + Defs.ModulePrefix must match the one
                    // FApplication_FirmLoggedOff unregisters. The last argument is true only when
                    // the running client is this module.
                    registration =
                        new CLicenceRegistration(this.ModuleCode + Defs.ModulePrefix, new CIdentifier(Defs.ModuleRightGUID),
                            _LicenceEvent, UserVerificationType.ApiLicence,
                            FEnvironment.Commons.ClientId.Equals(ModuleCode));

                    if (registration != null)
                    {
                        if (result.Check(FLicencing.RegisterLicence(registration)).Error)
                            return result;

                        // The decorator is registered under the plain Defs.ModuleCode, not the
                        // prefixed key, matching UnregisterLicenceDecorator(ModuleCode) at logoff.
                        if (result.Check(FLicencing.RegisterLicenceDecorator(Defs.ModuleCode, _MFComponentsDescriber)).Error)
                            return result;
                    }
                }

                this._moduleRegister = true;

                // Reports the Working state for this module. ReportWorkingModules catches its own
                // exceptions and returns them in its own result.
                ReportWorkingModules();
            }
            catch (Exception e)
            {
                result.Add(e);
            }

            return result;
        }

        /// <summary>
        /// Reports RegisteredModuleState.Working for this module's code to the module versions
        /// service and returns the outcome. Exceptions are recorded in the result.
        /// </summary>
        private IResult ReportWorkingModules()
        {
            const string functionName = "UIMain.ReportWorkingModules";
            CResult result = new CResult(functionName);
            try
            {
                if (result.Check(FModulesVersions.ReportModuleState(ModuleCode, RegisteredModuleState.Working)).Error)
                    return result;
            }
            catch (Exception e)
            {
                result.Add(e);
            }
            return result;
        }

        /// <summary>
        /// Offline mode only: undoes the firm-logon registration, first the licensed module under
        /// the prefixed key, then the decorator under the plain module code. In online mode it does
        /// nothing.
        /// </summary>
        private IResult FApplication_FirmLoggedOff(object sender, EventArgs args)
        {
            CResult result = new CResult("ManufacturingAdminModule.FApplication_FirmLoggedOff");
            try
            {
                if (!FTemporaryOnlineLicencing.Settings.Online)
                {

                    IRegisteredModuleVersion modver;

                    result.Check(FModulesVersions.GetRegisteredModuleVersion(ModuleCode, FModulesVersions.SystemVersion, out modver));
                    result.Check(FLicencing.UnregisterLicencedModule(this.ModuleCode + Defs.ModulePrefix));
                    result.CheckAndVerify(FLicencing.UnregisterLicenceDecorator(ModuleCode));
                }
            }
            catch (Exception e)
            {
                result.Add(e);
            }

            return result;
        }

        /// <summary>
        /// Sprawdzenie czy można zalogować uzytkownika do modułu
        /// </summary>
        private static IResult CheckLicenceOnLogon()
        {
            // Decides whether a user may work in the module and signals refusal by throwing; the
            // callers' catch blocks turn that into an error result. Online: under _lock, it throws
            // the functionality status message when the main functionality is not in use. Offline:
            // it throws for an expired or missing licence reported by GetLicenceStatusEnum_Old,
            // and any other status passes.
            const string functionName = "ManufacturingModule.CheckLicenceOnLogon";

            CResult result = new CResult(functionName);

            if (FTemporaryOnlineLicencing.Settings.Online)
            {
                try
                {
                    // If State is already set, the block returns without checking. The finally
                    // below clears State on every exit from this online branch.
                    lock (_lock)
                    {
                        if (!_lock.State)
                        {
                            _lock.State = true;

                            // No check is made while no server session is open, or while the
                            // database is being upgraded, created or unlinked. These exits return
                            // the result without a check.
                            if (!FCommonServer.CurrentSessionOpened)
                                return result;

                            if (DatabaseUpgradingScope.Upgrading || DatabaseCreatingScope.Creating || DatabaseUnlinkingScope.Unlinking) // nie sprawdzaj licencji w trakcie tworzenia / aktualizacji / odłączania bazy!!!
                                return result;

                            if (!FOnlineLicencing.FunctionalitiesUseManager.IsModuleFunctionalityInUse(Defs.ModuleCode, Sage.PL.OnlineLicencing.Interfaces.Entities.FunctionalityUse.MainFunctionalityCode))
                                throw new Exception(FOnlineLicencing.FunctionalitiesUseManager.GetModuleFunctionalityUseStatusMessage(Defs.ModuleCode, Sage.PL.OnlineLicencing.Interfaces.Entities.FunctionalityUse.MainFunctionalityCode));
                        }

                        // Online mode always leaves here, so the offline code below runs only when
                        // Online is false.
                        return result;
                    }
                }
                finally
                {
                    _lock.State = false;
                }
            }

            LicenceEventType licenceStatus;
            // A lookup error is returned as a result, not thrown. Only a successful lookup can
            // lead to the exceptions below.
            if (result.Check(GetLicenceStatusEnum_Old(out licenceStatus)).Error)
                return result;

            // Expired and NoLicence throw. DemoLicence, the only other value
            // GetLicenceStatusEnum_Old sets, lets the user in.
            if (licenceStatus == LicenceEventType.Expired)
                throw new Exception("Aktywna licencja odpowiadająca modułowi PZF wygasła. Upłynął limit czasu pracy na danych firmy z aktywacją czasową.\nAby móc pracować na tych danych należy dokonać ich aktywacji.");

            if (licenceStatus == LicenceEventType.NoLicence)
                throw new Exception("Nie istnieje aktywna licencja odpowiadająca modułowi PZF.");

            return result;
        }

        /// <summary>
        /// Offline status lookup. It queries visible licences whose number matches Defs.ModuleCode
        /// + Defs.ModulePrefix with a Like condition and decides from the first one only. Example:
        /// if two licences match and the first is expired, the status is Expired even when the
        /// second is not.
        /// </summary>
        private static IResult GetLicenceStatusEnum_Old(out LicenceEventType licenceStatus)
        {
            const string functionName = "ManufacturingModule.GetLicenceStatusEnum_Old";

            CResult result = new CResult(functionName);

            // This default stays in place when nothing is found and when the query throws.
            licenceStatus = LicenceEventType.NoLicence;

            string licKey = Defs.ModuleCode + Defs.ModulePrefix;

            try
            {
                // Pobranie licencji dostępnych dla wskazanej optyki licencji
                DSLicencing.LicencesDataTable dsLicencing = new DSLicencing.LicencesDataTable();
                List<ILicence> licences;

                // Ważne by licencja była widzialna
                ICondition condVisible = new CCondition(dsLicencing.VisibleColumn, true);

                // Pozostałe warunki
                ICondition cond1 = new CCondition(dsLicencing.LicenceNumberColumn, SSOperationType.Like, licKey);

                // Both conditions are passed together: the licence must be visible and its number
                // must match the prefixed key.
                ICondition[] licConditions = new ICondition[] { condVisible, cond1 };

                // Pobranie licencji wg zadanych warunków
                if (result.Check(FLicencing.GetLicences(true, licConditions, out licences)).Error)
                    return result;

                // Czy cokolwiek znaleziono
                if (licences != null && licences.Count > 0)
                {
                    // A found, non-expired licence is reported as DemoLicence. This method sets no
                    // other states.
                    if (licences[0].Expired)
                        licenceStatus = LicenceEventType.Expired;
                    else
                        licenceStatus = LicenceEventType.DemoLicence;
                }
                else
                    licenceStatus = LicenceEventType.NoLicence;
            }
            catch (Exception ex)
            {
                result.Add(ex);
            }

            return result;
        }

        /// <summary>
        /// Metoda sprawdza czy licencja do modułu jest ważna.
        /// </summary>
        private static IResult CheckLicenceAfterChange()
        {
            // Re-validates the licence after a change and, when the state blocks work, shows an
            // error and logs the firm off. It skips all work if State is already set, if no
            // session is open, or if the database is being upgraded, created or unlinked. Once the
            // checks run, LicencingChanged is raised at the end of the locked block whatever the
            // outcome. The message and logoff happen in finally, after the lock is released and
            // State is cleared.
            const string functionName = "ManufacturingModule.CheckLicenceAfterChange";
            CResult result = new CResult(functionName);

            string prefix = Defs.ModuleCode + Defs.ModulePrefix;
            string wrng = string.Empty;
            // error marks a blocking state that ends in logoff; wrng carries the text shown to the
            // user.
            bool error = false;
            bool exception = false;

            try
            {
                lock (_lock)
                {
                    // A check already in progress makes this call return without doing anything.
                    if (_lock.State)
                        return result;

                    _lock.State = true;

                    if (!FCommonServer.CurrentSessionOpened)
                        return result;

                    if (DatabaseUpgradingScope.Upgrading || DatabaseCreatingScope.Creating || DatabaseUnlinkingScope.Unlinking) // nie sprawdzaj licencji w trakcie tworzenia / aktualizacji / odłączania bazy!!!
                        return result;

                    if (FTemporaryOnlineLicencing.Settings.Online)
                    {
                        // Online - jeżeli funkcjonalność modułu nie jest w użyciu, wyświetlamy komunikat
                        if (!FOnlineLicencing.FunctionalitiesUseManager.IsModuleFunctionalityInUse(Defs.ModuleCode, Sage.PL.OnlineLicencing.Interfaces.Entities.FunctionalityUse.MainFunctionalityCode))
                        {
                            wrng = FOnlineLicencing.FunctionalitiesUseManager.GetModuleFunctionalityUseStatusMessage(Defs.ModuleCode, Sage.PL.OnlineLicencing.Interfaces.Entities.FunctionalityUse.MainFunctionalityCode);
                            error = true;
                        }
                      }
                    else
                    {
                        // Pobranie informacji o wykorzystaniu licencji dla wskazanej nazwy optyki licencji
                        LicenceEventType eType = LicenceEventType.DemoLicence;
                        // DemoLicence, and any status without a case below, leaves wrng empty and
                        // error false, so nothing is shown and no logoff follows.
                        SCTUtility.Verify(FLicencing.GetRegisteredModuleStatus(prefix, out eType));

                        // Pobranie obiektu licencji dla informacji komunikatu
                        ILicence licence = null;
                        // The licence object only feeds message text (ErrorInfo for Unknown and
                        // Expired, the reminder for NearExpired), and it may be null.
                        result.Check(FLicencing.GetRegisteredLicenceByPrefix(prefix, out licence));

                        string shortPrefix = string.Empty;
                        // Messages name the module by the first three characters of the prefix.
                        // Example: a prefix ABCXYZ gives ABC, and a prefix of three or fewer
                        // characters is used whole.
                        if (prefix.Length > 3)
                        {
                            shortPrefix = prefix.Substring(0, 3);
                        }
                        else
                        {
                            shortPrefix = prefix;
                        }

                        // Every case except NearExpired sets error, which leads to logoff in
                        // finally.
                        switch (eType)
                        {
                            case LicenceEventType.NoLicence: // zablokowanie pracy w optyce licencji
                                wrng = string.Format("Nie istnieje aktywna licencja odpowiadająca modułowi {0}", shortPrefix);
                                error = true;
                                break;

                            case LicenceEventType.Unknown: // informacja, coś nie tak
                                if (licence != null && !string.IsNullOrEmpty(licence.ErrorInfo))
                                    wrng = string.Format("Odczyt aktywnej licencji odpowiadającej modułowi {0} zakończył się błędem: {1}", shortPrefix, licence.ErrorInfo);
                                else
                                    wrng = string.Format("Odczyt aktywnej licencji odpowiadającej modułowi {0} zakończył się błędem", shortPrefix);
                                error = true;
                                break;

                            case LicenceEventType.Expired:
                            case LicenceEventType.UserActicationExpired: // zablokowanie pracy w optyce licencji
                                if (licence != null && !string.IsNullOrEmpty(licence.ErrorInfo))
                                    wrng = string.Format("Aktywna licencja odpowiadająca modułowi {0} wygasła: {1}", shortPrefix, licence.ErrorInfo);
                                else
                                    wrng = string.Format("Aktywna licencja odpowiadająca modułowi {0} wygasła", shortPrefix);
                                error = true;
                                break;

                            // NearExpired does not set error, so no logoff follows. If building
                            // the reminder text fails, a generic sentence is used instead and the
                            // failure is added to the result.
                            case LicenceEventType.NearExpired: // informacja, wygaśnie niedługo
                                string nearExpired = "";
                                if (result.Check(FLicencing.GetLicenceExpiringReminderText(licence, shortPrefix, out nearExpired)).Error)
                                    wrng = string.Format("W najbliższym czasie licencja odpowiadająca modułowi {0} stanie się nieaktualna", shortPrefix);
                                else
                                    wrng = nearExpired;
                                break;

                            case LicenceEventType.LogonLimitExceeded: // zablokowanie pracy w optyce licencji
                                wrng = string.Format("Limit zalogowanych użytkowników dla modułu {0} został przekroczony", shortPrefix);
                                error = true;
                                break;

                            case LicenceEventType.UsersLimitExceeded: // zablokowanie pracy w optyce licencji
                                wrng = string.Format("Limit użytkowników z prawem do modułu {0} został przekroczony", shortPrefix);
                                error = true;
                                break;

                            case LicenceEventType.UserWithoutRight: // zablokowanie pracy w optyce licencji
                                wrng = string.Format("Użytkownik nie ma uprawnień do modułu {0}", shortPrefix);
                                error = true;
                                break;

                            case LicenceEventType.LockingError: // zablokowanie pracy w optyce licencji
                                wrng = string.Format("Błąd zablokowania licencji do modułu {0}", shortPrefix);
                                error = true;
                                break;
                        }
                    }

                    // Raised for each check that reaches this point, blocking or not, while the
                    // lock is still held.
                    if (LicencingChanged != null)
                        LicencingChanged.Invoke();
                }
            }
            catch (Exception ex)
            {
                result.Add(ex);
            }
            finally
            {
                // State is cleared before the message box and logoff, so a check triggered while
                // they run is not turned away by this one.
                _lock.State = false;

                if (error)
                {
                    // The user sees the reason followed by a notice that the firm will be logged
                    // off. Without a reason, only the notice is shown.
                    if (!string.IsNullOrEmpty(wrng))
                        Messenger.ShowError(wrng + "\nNastąpi wylogowanie z firmy.");
                    else
                        Messenger.ShowError("Nastąpi wylogowanie z firmy.");

                    // The logoff's result is added to this method's result.
                    result.Check(FApplication.FirmLogOff());
                }
                else if (!string.IsNullOrEmpty(wrng) && exception)
                {
                    Messenger.ShowMessage(MessengerButtons.OK, MessengerIcon.Exclamation, wrng);
                }
            }

            return result;
        }

        /// <summary>
        /// Callback passed to the offline licence registration at firm logon. It ignores its
        /// arguments and, for this module's client, runs CheckLicenceAfterChange.
        /// </summary>
        private static IResult _LicenceEvent(string prefix, LicenceEventType eventType, IResult res)
        {
            const string functionName = "ManufacturingModule.LicenceEvent";
            CResult result = new CResult(functionName);

            try
            {
                /* Sprawdzenie dostępnych licencji */
                if (FEnvironment.Commons.ClientId.Equals(Defs.ModuleCode) && result.Check(CheckLicenceAfterChange()).Error)
                    return result;
            }
            catch (Exception e)
            {
                result.Add(e);
            }

            return result;
        }

        /// <summary>
        /// Metoda definiuje informacje dodtakowoe o licencji.
        /// </summary>
        /// <param name="licence">Obiekt licencji.</param>
        /// <returns>Wynikiem metody jest obiekt typu <see cref="CLicenceDecorate"/>.</returns>
        private static CLicenceDecorate _MFComponentsDescriber(ILicence licence)
        {
            // Without a licence, both texts are empty.
            if (licence == null)
                return new CLicenceDecorate(string.Empty, string.Empty);

            string descr = string.Empty;

            descr = "Limit użytkowników: ";

            // A users limit of zero or below is shown as brak. Example: UsersLimit 5 gives the
            // label followed by 5, then the expiry date formatted yyyy-MM-dd.
            if (licence.UsersLimit > 0)
                descr += licence.UsersLimit.ToString();
            else
                descr += "brak";


            descr += ", Data wygaśnięcia: " + licence.TimeOut.ToString("yyyy-MM-dd");

            // The second text lists the module code, followed by the names of the licence options
            // whose switches are on.
            string descr2 = Defs.ModuleCode;

            if (licence.Przelacznik1)
                descr2 += ", Kreator Raportów";

            if (licence.Przelacznik2)
                descr2 += ", Harmonogramowanie";

            // Argument order: the component list first, then the limit and expiry text.
            return new CLicenceDecorate(descr2, descr);
        }
    }
}
