/*
 * Holds the module's fixed identifiers as static members: string keys for menus, key lists and
 * parameter headers, plus the module's identity values, role and right Guids, and permission group
 * ids with their display names. The permission classes read from it. HelperPermissions prefixes
 * ModuleCode to an operation code and parses ModuleAdminRoleGuid. Permissions uses the menu keys
 * as operation keys and pairs each group name with its parsed group id. No logic runs here beyond
 * static initialization, so a wrong value only shows up where a consumer parses or matches it.
 */
using System;
using Symfonia.Common.Defs;

using Symfonia.Common.Users;

namespace Sage.PL.Manufacturing.Module
{
    /// <summary>
    /// Mixes const, static readonly and plain static fields. Const values are copied into every
    /// assembly compiled against them, so changing one needs those callers rebuilt. The static ones
    /// are read at run time, and the non-readonly ones can be reassigned by any code.
    /// </summary>
    public static class Defs
    {
        #region Menu EK Defs
        #region PLANNING
        /// <summary>
        /// Planning menu keys. MenuPlanningNew, MenuPlanningList and MenuPlanningReports are
        /// registered in the planning permission group and MenuDocsSchedule in the scheduling
        /// group. Each key doubles as an operation key and must stay unique within its group's
        /// dictionary.
        /// </summary>
        public const string MenuPlanningNew = "PLANNING_NEW";
        public const string MenuPlanningList = "PLANNING_LIST";
        public const string MenuDocsSchedule = "PLANNING_SCHEDULE";
        public const string MenuPlanningReports = "PLANNING_REPORTSPLAN";
        #endregion

        #region DOCUMENTS
        /// <summary>
        /// Order list menu keys, one per order state plus the all-orders list. Together with the
        /// daily jobs, scheduled operations, jobs entry and transfer keys below, all nine go into
        /// the work order permission group.
        /// </summary>
        public const string MenuDocsOrdersOpen = "ORDER_LIST_OPEN";
        public const string MenuDocsOrdersInProgress = "ORDER_LIST_INPROGRESS";
        public const string MenuDocsOrdersFinished = "ORDER_LIST_FINISHED";
        public const string MenuDocsOrdersClosed = "ORDER_LIST_CLOSED";
        public const string MenuDocsOrders = "ORDER_LIST_ALL";
        public const string MenuManufactureDailyJobsInquiry = "DAILY_JOBS_LIST";
        public const string MenuManufactureScheduledOperations = "SCHEDULED_JOBS_OPERATIONS";
        public const string MenuManufactureJobsEntry = "JOBS_ENTRY";
        public const string MenuOrdersTransferDoc = "MANUFACTURE_MM";

        /// <summary>
        /// Receipt menu keys. All four open the receipt permission group's dictionary, ahead of its
        /// PermissionOperation entries.
        /// </summary>
        public const string MenuReceiptList = "RECEIPT_LIST_ALL";
        public const string MenuReceiptNew = "RECEIPT_NEW";
        public const string MenuReceiptProducts = "RECEIPT_LIST_PRODUCTS";
        public const string MenuReceiptSemiProducts = "RECEIPT_LIST_SEMIPRODUCTS";
        #endregion

        #region CARDS
        /// <summary>
        /// Card menu keys. All seven are registered in the cards permission group, which adds two
        /// price-update operations after them.
        /// </summary>
        public const string MenuCardsItemGroups = "CARDS_ITEM_GROUPS";
        public const string MenuCardsOper = "CARDS_OPERATIONS";
        public const string MenuCardsCosts = "CARDS_COSTS";
        public const string MenuCardsItems = "CARDS_ITEMS";
        public const string MenuCardsTools = "CARDS_TOOLS";
        public const string MenuCardsWorkerNotes = "CARDS_WORKERNOTES";
        public const string MenuCardsProductLabels = "CARDS_PRODUCTLABELS";
        #endregion

        #region REPORTS
        /// <summary>
        /// Report menu keys. The reports permission group consists of exactly these six, each with
        /// a short display text and no further operations.
        /// </summary>
        public const string MenuReportsOrders = "REPORTS_MANUFACTURE_ORDERS";
        public const string MenuReportsMaterials = "REPORTS_MANUFACTURE_MATERIALS";
        public const string MenuReportsCosts = "REPORTS_MANUFACTURE_COSTS";
        public const string MenuReportsAnalize = "REPORTS_MANUFACTURE_ANALIZE";
        public const string MenuReportsOwn = "REPORTS_MANUFACTURE_OWN";
        public const string MenuReportsSystem = "REPORTS_MANUFACTURE_SYSTEM";
        #endregion

        #region SETTINGS
        /// <summary>
        /// Settings menu keys. Like every menu key they are const, so a changed value must be
        /// rebuilt into each assembly that references it before old and new callers agree.
        /// </summary>
        public const string MenuSettingsCalendarTypes = "SETTINGS_CALENDAR_TYPES";
        public const string MenuSettingsCalendars = "SETTINGS_CALENDARS";
        public const string MenuSettingsCalendarExceptions = "SETTINGS_CALENDAR_EXCEPTIONS";
        public const string MenuSettingsDivisions = "SETTINGS_DIVISIONS";
        public const string MenuSettingsOrderTypes = "SETTINGS_ORDER_TYPES";
        public const string MenuSettingsPlanningTypes = "SETTINGS_PLANNINGS_TYPES";
        public const string MenuSettingsWorkCenters = "SETTINGS_WORKCENTERS";
        public const string MenuSettingsMachines = "SETTINGS_MACHINES";
        public const string MenuSettingsSites = "SETTINGS_SITES";
        public const string MenuSettingsWorkers = "SETTINGS_WORKERS";
        public const string MenuSettingsPlanning = "SETTINGS_PLANNING";
        public const string MenuSettingsSystem = "SETTINGS_SYSTEM";
        public const string MenuSettingsAttachments = "SETTINGS_ATTACHMENTS";
        #endregion
        #endregion

        #region KeyLists
        /// <summary>
        /// Key list identifiers. Only the string value matters to whatever matches on it, so a
        /// field can be renamed freely, but changing a value changes what it matches.
        /// </summary>
        public const string KEYLIST_MANUFACTURE_PLANNING = "MANUFACTURE_PLANS";
        public const string KEYLIST_MANUFACTURE_DAILY_ALLOCATION = "MANUFACTURE_DAILY_ALLOCATION";
        public const string KEYLIST_MANUFACTURE_DOC_OPERATIONS = "OPERATIONS_LIST";

        /// <summary>
        /// One key list per order state plus the all-orders list, matching the five order menu keys
        /// above one for one.
        /// </summary>
        public const string KEYLIST_MANUFACTURE_ORDERS_OPEN = "MANUFACTURE_ORDERS_OPEN";
        public const string KEYLIST_MANUFACTURE_ORDERS_INPROGRESS = "MANUFACTURE_ORDERS_INPROGRESS";
        public const string KEYLIST_MANUFACTURE_ORDERS_FINISHED = "MANUFACTURE_ORDERS_FINISHED";
        public const string KEYLIST_MANUFACTURE_ORDERS_CLOSED = "MANUFACTURE_ORDERS_CLOSED";
        public const string KEYLIST_MANUFACTURE_ORDERS_ALL = "MANUFACTURE_ORDERS_ALL";

        /// <summary>
        /// Carries a LIST_ prefix instead of KEYLIST_ but sits in the same region; its value still
        /// starts with MANUFACTURE_ like its neighbours.
        /// </summary>
        public const string LIST_MANUFACTURE_SALESORDERS = "MANUFACTURE_SALESORDERS";

        public const string KEYLIST_MANUFACTURE_RECEIPTS = "MANUFACTURE_RECEIPTS";
        public const string KEYLIST_MANUFACTURE_ITEMLIST = "MANUFACTURE_ITEMLIST";
        public const string KEYLIST_MANUFACTURE_ITEMLIST_PRODUCTS = "MANUFACTURE_ITEMLIST_PRODUCTS";
        public const string KEYLIST_MANUFACTURE_PLANITEMLIST = "MANUFACTURE_PLANITEMLIST";
        public const string KEYLIST_MANUFACTURE_JOBENTRYLIST = "MANUFACTURE_JOBENTRYLIST";
        public const string KEYLIST_MANUFACTURE_ITEMLISTCARDS = "MANUFACTURE_ITEMLISTCARDS";
        #endregion

        #region Module properties definitions

        /// <summary>
        /// Module identity values. ModuleUniqueId and HMFUniqueId are plain static strings, so any
        /// code can overwrite them at run time, unlike the readonly fields between them.
        /// </summary>
        public static string ModuleUniqueId = "F4D4ED55-ECB2-40D9-ABC8-1B6BE6D2F921";
        /// <summary>
        /// Parsed with new Guid on every call to HelperPermissions.CheckPermission. It must stay a
        /// valid Guid string, or every permission check throws a FormatException before the admin
        /// test is even made.
        /// </summary>
        public static readonly string ModuleAdminRoleGuid = "E705FBA9-69F8-464F-97FB-32F74F89CD25";
        /// <summary>
        /// Parsed once during the class's static initialization. A malformed literal here would
        /// make the first read of any non-const Defs field fail with a TypeInitializationException.
        /// </summary>
        public static readonly Guid ModuleRightGUID = new Guid("73D5A245-60D5-4B4B-8F7F-A2F5DADDA8AF");
        /// <summary>
        /// Prefix joined to every operation code. HelperPermissions looks up ModuleCode + code and
        /// Permissions.GetOperation builds ModuleCode + po.ToString(), so a suffix "X" becomes
        /// "PZFX". Changing this value changes every operation code at once.
        /// </summary>
        public static readonly string ModuleCode = "PZF";
        /// <summary>
        /// Starts empty and is not readonly, so its value is whatever the last assignment elsewhere
        /// set; readers must not assume it is non-empty.
        /// </summary>
        public static string ModulePrefix = string.Empty;
        public static readonly string DBSchema = "MF";
        public static readonly string ModuleName = "Zarządzanie Produkcją";

        public static string HMFUniqueId = "533C9636-4DAE-46a9-B643-3CA2545138C6";
        #endregion
        #region Functionality Group IDs

        /// <summary>
        /// Permission group ids and display names, in pairs. Permissions.GetMFOperations uses each
        /// Name as the key of both output dictionaries and parses each Id into a Guid. Names must
        /// therefore differ from one another and ids must stay valid Guid strings, or the Add or
        /// the parse throws.
        /// </summary>
        public static string PermissionGrupReceiptId = "63EAA222-3338-4050-917D-EA635751C0E8";
        public static string PermissionGrupReceiptName ="Technologia";

        public static string PermissionGrupSchedulingId = "F7B1D6D8-DAAC-444C-9679-5A1A8B04685F";
        public static string PermissionGrupSchedulingName = "Harmonogramowanie";

        public static string PermissionGrupPlanningId = "570A0D47-AD9A-4057-8889-37650326F7D3";
        public static string PermissionGrupPlanningName = "Planowanie";

        public static string PermissionGrupWorkOrderId = "6DB6ABE9-32DF-4BD0-8EA0-0B0ECC1A6863";
        public static string PermissionGrupWorkOrderName = "Zlecenia";

        public static string PermissionGrupCardsId = "D6AD0D1E-65ED-4790-9724-5514B4FFFCF3";
        public static string PermissionGrupCardsName = "Kartoteki";

        public static string PermissionGrupReportsId = "19528033-D288-44CD-9AC7-32B627CDD2FD";
        public static string PermissionGrupReportsName = "Raporty";

        public static string PermissionGrupAttachmentsId = "8E3A45A0-FB65-4B75-AD95-6A3E28B1E808";
        public static string PermissionGrupAttachmentsName = "Załączniki";

        public static string PermissionGrupPrintsId = "B6DD6638-4485-4242-B169-297581FCE62E";
        public static string PermissionGrupPrintsName = "Wydruki";

        /// <summary>
        /// The API pair is mutable static like the other groups, so reassigning a Name before
        /// GetMFOperations runs changes the key its callers must look up.
        /// </summary>
        public static string PermissionGrupAPIId = "2B8EFFF5-3808-4DA1-8B12-C3704E30A997";
        public static string PermissionGrupAPIName = "API";
        #endregion
        #region Parameters Headers
        /// <summary>
        /// Parameter header keys. Each field holds the name of a setting, not the setting itself,
        /// and the string value, not the field name, is what a lookup compares.
        /// </summary>
        public static string ParametersDefaultReceiptOrder = "MANUFACTURE_DEF_RECEIPTORDER";
        public static string ParametersFillOperationsFromLabour = "MANUFACTURE_FILLOPER_FROM_LABOUR";
        public static string ParametersDefaultReceipGroup = "MANUFACTURE_RECEIPTGROUPDEFAULT";
        public static string ParametersDefaultPriceCalculateMethod = "MANUFACTURE_DEFCALCULATEPRICE";
        public static string ParametersDisableValueCorrections = "MANUFACTURE_DISABLEVALUECORRECTIONS";
        public static string ParametersSolverParametersExtended = "MANUFACTURE_SOLVER_PARAMETERS_EXTENDED";
        public static string ParametersDisableStockPriceUpdateOnOrderClose = "MANUFACTURE_DISABLESTOCKUPDATE";
        public static string ParametersUseToolsDictionary = "MANUFACTURE_USETOOLSDICT";
        /// <summary>
        /// Holds the same string as ParametersFillOperationsFromLabour, so both fields name one and
        /// the same parameter and reading either gives the same entry.
        /// </summary>
        public static string ParametersFillOperationsFromJobs = "MANUFACTURE_FILLOPER_FROM_LABOUR";
        public static string ParametersJobsUseDetailedWorkerTime = "MANUFACTURE_USE_DETAILED_WORKER_TIME";
        public static string ParametersShowDatesOnOrderRoutingLine = "MANUFACTURE_SHOW_OPERATION_DATES_ONORDER";

        public static string SETTINGS_MANUFACTURE_DISABLE_CHECKPLANNING_QTYS = "MANUFACTURE_DISABLE_CHECKPLANNING_QTYS";
        public static string SETTINGS_MANAGING_BOM_TO_OPERATIONS = "MANUFACTURE_MANAGING_BOM_TO_OPERATIONS";
        public static string SETTINGS_MANUFACTIRE_SET_CONTRACTOR_FROM_FOREIGN_ORDER = "MANUFACTIRE_SET_CONTRACTOR_FROM_FOREIGN_ORDER";
        /// <summary>
        /// These values are spelled MANUFACTIRE_ as they stand. Correcting the spelling would turn
        /// each into a different key.
        /// </summary>
        public static string ParametersCompareIncomeQuantityWithPlannedQuantity = "MANUFACTIRE_COMPARE_QTY_INCOME_WITH_PLANNED";
        public static string ParametersCompareGoodQuantityWithPlannedQuantity = "MANUFACTIRE_COMPARE_GOOD_QTY_WITH_PLANNED";
        public static string ParametersCheckIssueExistBeforeOperationStart = "MANUFACTIRE_CHECK_ISSUE_EXIST";
        public static string SETTINGS_MANUFACTURE_NONSTOCALCTYPEREAL = "MANUFACTURE_NONSTOCALCTYPEREAL";
        public static string SETTINGS_MANUFACTURE_ORDERTOBUFOR = "MANUFACTURE_ORDERTOBUFOR";

        public static string ParametersDefaultWorkUoM = "MANUFACTURE_DEFUOMWORKUNIT";

        public static string ReceiptMoveOperationsSettings = "MANUFACTURE_RECEIPT_MOVE_OPERATIONS";
        public static string ReceiptDefaultMaterialFlushMethod = "MANUFACTURE_DEFMATERIALFLUSHMETHOD";
        public static string ParametersGetDocTypeFromOrder = "MANUFACTURE_GETDOCTYPEFROMORDER";
        public static string ParametersInventoryTransferDocType = "MANUFACTURE_DEFREMOTEDOCTYPEMM";
        public static string ParametersDefaultSourceSiteID = "MANUFACTURE_DEFSOURCESITEID";
        public static string ParametersDefaultDestSiteID = "MANUFACTURE_DEFDESTSITEID";
        /// <summary>
        /// Site and inventory document type keys come in related groups: source and destination
        /// sites, trash destination and temporary transfer site, and separate issue, income and
        /// trash income document types.
        /// </summary>
        public static string ParametersWaitForStockDoc = "MANUFACTURE_WAIT_FORDOC";
        public static string ParametersDefaultTrashDestSite = "MANUFACTURE_DEFTRASHDESTSITEID";
        public static string ParametersTemporarySiteForTransfer = "MANUFACTURE_TEMP_WAREHAUSEID";
        public static string ParametersDefaultInventoryDocTypeIssue = "MANUFACTURE_DEFREMOTEDOCTYPEOUT";
        public static string ParametersDefaultInventoryDocTypeIncome = "MANUFACTURE_DEFREMOTEDOCTYPEIN";
        public static string ParametersDefaultInventoryDocTypeIncomeTrash = "MANUFACTURE_DEFREMOTEDOCTYPEINTRASH";
        public static string ParametersCheckIncomDocExists = "MANUFACTURE_INCOMEDOCEXISTS";
        public static string ParametersCheckFinishedStartedJob = "MANUFACTURE_CHECKFINISHEDSTARTEDJOB";
        public static string ParametersSendMailAfterOrderClose = "MANUFACTURE_SENDORDERMAIL";
        public static string ParametersCloseOrderMailSentTo = "MANUFACTURE_SMTPORDERSENDTO";

        /// <summary>
        /// Only the names of the SMTP entries live here: host, port, user and password are separate
        /// keys, each read on its own.
        /// </summary>
        public static string ParametersSMTPUser = "MANUFACTURE_SMTPUSER";
        public static string ParametersSMTPPassword = "MANUFACTURE_SMTPPASSWORD";
        public static string ParametersSMTPHost = "MANUFACTURE_SMTPHOST";
        public static string ParametersSMTPPort = "MANUFACTURE_SMTPPORT";

        /// <summary>
        /// Keys for the multiplier parameters, one separate entry per named term.
        /// </summary>
        public static string SETTINGS_MANUFACTURE_CONN_LENGTH_IN_GROUP_MULTIPLIER = "MANUFACTURE_CONN_LENGTH_IN_GROUP_MULTIPLIER";
        public static string SETTINGS_MANUFACTURE_CONN_LENGTH_TO_OTHER_GROUP_MULTIPLIER = "MANUFACTURE_CONN_LENGTH_TO_OTHER_GROUP_MULTIPLIER";
        public static string SETTINGS_MANUFACTURE_DURATION_DAYS_MULTIPLIER = "MANUFACTURE_DURATION_DAYS_MULTIPLIER";
        public static string SETTINGS_MANUFACTURE_TOTAL_DISTANCE_MULTIPLIER = "MANUFACTURE_TOTAL_DISTANCE_MULTIPLIER";
        public static string SETTINGS_MANUFACTURE_RESOURCE_OVERLAPS_MULTIPLIER = "MANUFACTURE_RESOURCE_OVERLAPS_MULTIPLIER";
        public static string SETTINGS_MANUFACTURE_RESOURCE_ALLOCATION_MULTIPLIER = "MANUFACTURE_RESOURCE_ALLOCATION_MULTIPLIER";
        public static string SETTINGS_MANUFACTURE_OPERATIONS_PRIORITY_MULTIPLIER = "MANUFACTURE_OPERATIONS_PRIORITY_MULTIPLIER";
        /// <summary>
        /// Holds the same string as ParametersSolverParametersExtended, so both fields point at a
        /// single parameter.
        /// </summary>
        public static string SETTINGS_MANUFACTURE_SOLVER_PARAMETERS_EXTENDED = "MANUFACTURE_SOLVER_PARAMETERS_EXTENDED";
        public static string SETTINGS_MANUFACTURE_DXGANTT = "MANUFACTURE_DXGANTT";

        public static string SETTINGS_MANUFACTURE_GANTTEXPORT = "MANUFACTURE_GANTTEXPORT";
        public static string SETTINGS_MANUFACTURE_GANTTIMPORT = "MANUFACTURE_GANTTIMPORT";
               
        /// <summary>
        /// Numbered NAMEADD keys in pairs, two each for STR, NUM, DATE, BOOL and CMB. Each CMB key
        /// has a matching CMB…QUERY key, so a new CMB entry needs both.
        /// </summary>
        public static string SETTINGS_MANUFACTURE_NAMEADDSTR1 = "MANUFACTURE_NAMEADDSTR1";
        public static string SETTINGS_MANUFACTURE_NAMEADDSTR2 = "MANUFACTURE_NAMEADDSTR2";
        public static string SETTINGS_MANUFACTURE_NAMEADDNUM1 = "MANUFACTURE_NAMEADDNUM1";
        public static string SETTINGS_MANUFACTURE_NAMEADDNUM2 = "MANUFACTURE_NAMEADDNUM2";
        public static string SETTINGS_MANUFACTURE_NAMEADDDATE1 = "MANUFACTURE_NAMEADDDATE1";
        public static string SETTINGS_MANUFACTURE_NAMEADDDATE2 = "MANUFACTURE_NAMEADDDATE2";
        public static string SETTINGS_MANUFACTURE_NAMEADDBOOL1 = "MANUFACTURE_NAMEADDBOOL1";
        public static string SETTINGS_MANUFACTURE_NAMEADDBOOL2 = "MANUFACTURE_NAMEADDBOOL2";
        public static string SETTINGS_MANUFACTURE_NAMEADDCMB1 = "MANUFACTURE_NAMEADDCMB1";
        public static string SETTINGS_MANUFACTURE_NAMEADDCMB2 = "MANUFACTURE_NAMEADDCMB2";
        public static string SETTINGS_MANUFACTURE_NAMEADDCMB1QUERY = "MANUFACTURE_NAMEADDCMB1QUERY";
        public static string SETTINGS_MANUFACTURE_NAMEADDCMB2QUERY = "MANUFACTURE_NAMEADDCMB2QUERY";

        /// <summary>
        /// PermissionReportActive carries a Permission prefix but sits among the parameter headers;
        /// its value is an ordinary MANUFACTURE_ key like the two report file keys after it.
        /// </summary>
        public static string PermissionReportActive = "MANUFACTURE_REPORT_ACTIVE";
        public static string ParametersReportConfigPath = "MANUFACTURE_REPORT_FILE_PATH";
        public static string ParametersReportConfigName = "MANUFACTURE_REPORT_FILE_NAME";
        #endregion

        #region Integration Parameters Headers
        /// <summary>
        /// Integration keys; the second value is the first with _VISIBILITY appended.
        /// </summary>
        public static string MANUFACTURE_INTEGRATION = "MANUFACTURE_INTEGRATION";
        public static string MANUFACTURE_INTEGRATION_VISIBILITY = "MANUFACTURE_INTEGRATION_VISIBILITY";
        #endregion
    }
}
