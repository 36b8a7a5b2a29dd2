namespace Sage.PL.Manufacturing.Module.Resources.Tables {
    /// <summary>
    ///   Klasa zasobu tekstowego o określonych sile dla wyszukiwania tekstów zlokalizowanych itd.
    /// </summary>
    // Ta klasa została automatycznie wygenerowana za pomocą narzędzia takiego jak ResXFileCodeGenerator
    // wersja 17.0.0.0.
    // Aby dodać lub usunąć element składowy, należy edytować plik zasobów, a następnie ponownie uruchomić narzędzie ResXFileCodeGenerator.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Tables {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Tables() {
        }
        
        /// <summary>
        ///   Zwraca buforowane wystąpienie elementu ResourceManager używane przez tę klasę.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Sage.PL.Manufacturing.Module.Resources.Tables.Tables", typeof(Tables).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Przesłania bieżącą właściwość CurrentUICulture bieżącego wątku dla wszystkich
        ///   przypadków wyszukiwania zasobów, korzystających z tej wydzielonej klasy zasobu o określonej sile.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string ErrorsLog {
            get {
                return ResourceManager.GetString("ErrorsLog", resourceCulture);
            }
        }
        
        internal static string MF_table {
            get {
                return ResourceManager.GetString("MF_table", resourceCulture);
            }
        }
        
        internal static string ProductionAdditionalFields {
            get {
                return ResourceManager.GetString("ProductionAdditionalFields", resourceCulture);
            }
        }
        
        internal static string ProductionAttachmentsGroup {
            get {
                return ResourceManager.GetString("ProductionAttachmentsGroup", resourceCulture);
            }
        }
        
        internal static string ProductionCalendarDetails {
            get {
                return ResourceManager.GetString("ProductionCalendarDetails", resourceCulture);
            }
        }
        
        internal static string ProductionCalendarExceptions {
            get {
                return ResourceManager.GetString("ProductionCalendarExceptions", resourceCulture);
            }
        }
        
        internal static string ProductionCalendarTypes {
            get {
                return ResourceManager.GetString("ProductionCalendarTypes", resourceCulture);
            }
        }
        
        internal static string ProductionCooperantInventory {
            get {
                return ResourceManager.GetString("ProductionCooperantInventory", resourceCulture);
            }
        }
        
        internal static string ProductionCooperantInventoryPoz {
            get {
                return ResourceManager.GetString("ProductionCooperantInventoryPoz", resourceCulture);
            }
        }
        
        internal static string ProductionCooperantSettings {
            get {
                return ResourceManager.GetString("ProductionCooperantSettings", resourceCulture);
            }
        }
        
        internal static string ProductionCosts {
            get {
                return ResourceManager.GetString("ProductionCosts", resourceCulture);
            }
        }
        
        internal static string ProductionCostType {
            get {
                return ResourceManager.GetString("ProductionCostType", resourceCulture);
            }
        }
        
        internal static string ProductionDeliveryBom {
            get {
                return ResourceManager.GetString("ProductionDeliveryBom", resourceCulture);
            }
        }
        
        internal static string ProductionDeliveryPwRelation {
            get {
                return ResourceManager.GetString("ProductionDeliveryPwRelation", resourceCulture);
            }
        }
        
        internal static string ProductionDeliveryReservation {
            get {
                return ResourceManager.GetString("ProductionDeliveryReservation", resourceCulture);
            }
        }
        
        internal static string ProductionDeliveryRwRelation {
            get {
                return ResourceManager.GetString("ProductionDeliveryRwRelation", resourceCulture);
            }
        }
        
        internal static string ProductionDepartment {
            get {
                return ResourceManager.GetString("ProductionDepartment", resourceCulture);
            }
        }
        
        internal static string ProductionDocsID {
            get {
                return ResourceManager.GetString("ProductionDocsID", resourceCulture);
            }
        }
        
        internal static string ProductionGroupType {
            get {
                return ResourceManager.GetString("ProductionGroupType", resourceCulture);
            }
        }
        
        internal static string ProductionInventoryDoc {
            get {
                return ResourceManager.GetString("ProductionInventoryDoc", resourceCulture);
            }
        }
        
        internal static string ProductionInventoryItemGroup {
            get {
                return ResourceManager.GetString("ProductionInventoryItemGroup", resourceCulture);
            }
        }
        
        internal static string ProductionItemAttributes {
            get {
                return ResourceManager.GetString("ProductionItemAttributes", resourceCulture);
            }
        }
        
        internal static string ProductionMachine {
            get {
                return ResourceManager.GetString("ProductionMachine", resourceCulture);
            }
        }
        
        internal static string ProductionMachineAllocation {
            get {
                return ResourceManager.GetString("ProductionMachineAllocation", resourceCulture);
            }
        }
        
        internal static string ProductionMachineCenter {
            get {
                return ResourceManager.GetString("ProductionMachineCenter", resourceCulture);
            }
        }
        
        internal static string ProductionNotes {
            get {
                return ResourceManager.GetString("ProductionNotes", resourceCulture);
            }
        }
        
        internal static string ProductionNotesOperation {
            get {
                return ResourceManager.GetString("ProductionNotesOperation", resourceCulture);
            }
        }
        
        internal static string ProductionOperation {
            get {
                return ResourceManager.GetString("ProductionOperation", resourceCulture);
            }
        }
        
        internal static string ProductionOperationAttachments {
            get {
                return ResourceManager.GetString("ProductionOperationAttachments", resourceCulture);
            }
        }
        
        internal static string ProductionOrder {
            get {
                return ResourceManager.GetString("ProductionOrder", resourceCulture);
            }
        }
        
        internal static string ProductionOrderAdditionalFields {
            get {
                return ResourceManager.GetString("ProductionOrderAdditionalFields", resourceCulture);
            }
        }
        
        internal static string ProductionOrderAttachments {
            get {
                return ResourceManager.GetString("ProductionOrderAttachments", resourceCulture);
            }
        }
        
        internal static string ProductionOrderBOM {
            get {
                return ResourceManager.GetString("ProductionOrderBOM", resourceCulture);
            }
        }
        
        internal static string ProductionOrderCost {
            get {
                return ResourceManager.GetString("ProductionOrderCost", resourceCulture);
            }
        }
        
        internal static string ProductionOrderJob {
            get {
                return ResourceManager.GetString("ProductionOrderJob", resourceCulture);
            }
        }
        
        internal static string ProductionOrderOperation {
            get {
                return ResourceManager.GetString("ProductionOrderOperation", resourceCulture);
            }
        }
        
        internal static string ProductionOrderOperationAttachments {
            get {
                return ResourceManager.GetString("ProductionOrderOperationAttachments", resourceCulture);
            }
        }
        
        internal static string ProductionOrderPlannedJob {
            get {
                return ResourceManager.GetString("ProductionOrderPlannedJob", resourceCulture);
            }
        }
        
        internal static string ProductionOrderRelations {
            get {
                return ResourceManager.GetString("ProductionOrderRelations", resourceCulture);
            }
        }
        
        internal static string ProductionOrderStartedJob {
            get {
                return ResourceManager.GetString("ProductionOrderStartedJob", resourceCulture);
            }
        }
        
        internal static string ProductionOrderTrash {
            get {
                return ResourceManager.GetString("ProductionOrderTrash", resourceCulture);
            }
        }
        
        internal static string ProductionOrderType {
            get {
                return ResourceManager.GetString("ProductionOrderType", resourceCulture);
            }
        }
        
        internal static string ProductionPanelSettings {
            get {
                return ResourceManager.GetString("ProductionPanelSettings", resourceCulture);
            }
        }
        
        internal static string ProductionPlan {
            get {
                return ResourceManager.GetString("ProductionPlan", resourceCulture);
            }
        }
        
        internal static string ProductionPlanDemand {
            get {
                return ResourceManager.GetString("ProductionPlanDemand", resourceCulture);
            }
        }
        
        internal static string ProductionPlanDetail {
            get {
                return ResourceManager.GetString("ProductionPlanDetail", resourceCulture);
            }
        }
        
        internal static string ProductionPlanRelations {
            get {
                return ResourceManager.GetString("ProductionPlanRelations", resourceCulture);
            }
        }
        
        internal static string ProductionPlanType {
            get {
                return ResourceManager.GetString("ProductionPlanType", resourceCulture);
            }
        }
        
        internal static string ProductionProductLabel {
            get {
                return ResourceManager.GetString("ProductionProductLabel", resourceCulture);
            }
        }
        
        internal static string ProductionReceipt {
            get {
                return ResourceManager.GetString("ProductionReceipt", resourceCulture);
            }
        }
        
        internal static string ProductionReceiptAdditionalFields {
            get {
                return ResourceManager.GetString("ProductionReceiptAdditionalFields", resourceCulture);
            }
        }
        
        internal static string ProductionReceiptAttachments {
            get {
                return ResourceManager.GetString("ProductionReceiptAttachments", resourceCulture);
            }
        }
        
        internal static string ProductionReceiptBOM {
            get {
                return ResourceManager.GetString("ProductionReceiptBOM", resourceCulture);
            }
        }
        
        internal static string ProductionReceiptCost {
            get {
                return ResourceManager.GetString("ProductionReceiptCost", resourceCulture);
            }
        }
        
        internal static string ProductionReceiptOperation {
            get {
                return ResourceManager.GetString("ProductionReceiptOperation", resourceCulture);
            }
        }
        
        internal static string ProductionReceiptOperationAttachments {
            get {
                return ResourceManager.GetString("ProductionReceiptOperationAttachments", resourceCulture);
            }
        }
        
        internal static string ProductionReceiptRelation {
            get {
                return ResourceManager.GetString("ProductionReceiptRelation", resourceCulture);
            }
        }
        
        internal static string ProductionReceiptTrash {
            get {
                return ResourceManager.GetString("ProductionReceiptTrash", resourceCulture);
            }
        }
        
        internal static string ProductionSalesOrder {
            get {
                return ResourceManager.GetString("ProductionSalesOrder", resourceCulture);
            }
        }
        
        internal static string ProductionSalesOrderLine {
            get {
                return ResourceManager.GetString("ProductionSalesOrderLine", resourceCulture);
            }
        }
        
        internal static string ProductionSchedule {
            get {
                return ResourceManager.GetString("ProductionSchedule", resourceCulture);
            }
        }
        
        internal static string ProductionSites {
            get {
                return ResourceManager.GetString("ProductionSites", resourceCulture);
            }
        }
        
        internal static string ProductionSubstituteExclusions {
            get {
                return ResourceManager.GetString("ProductionSubstituteExclusions", resourceCulture);
            }
        }
        
        internal static string ProductionSysClassifications {
            get {
                return ResourceManager.GetString("ProductionSysClassifications", resourceCulture);
            }
        }
        
        internal static string ProductionSysDataLock {
            get {
                return ResourceManager.GetString("ProductionSysDataLock", resourceCulture);
            }
        }
        
        internal static string ProductionSysList {
            get {
                return ResourceManager.GetString("ProductionSysList", resourceCulture);
            }
        }
        
        internal static string ProductionSysListCondition {
            get {
                return ResourceManager.GetString("ProductionSysListCondition", resourceCulture);
            }
        }
        
        internal static string ProductionSysListField {
            get {
                return ResourceManager.GetString("ProductionSysListField", resourceCulture);
            }
        }
        
        internal static string ProductionSysListFilter {
            get {
                return ResourceManager.GetString("ProductionSysListFilter", resourceCulture);
            }
        }
        
        internal static string ProductionSysMenu {
            get {
                return ResourceManager.GetString("ProductionSysMenu", resourceCulture);
            }
        }
        
        internal static string ProductionSysPlanningSettings {
            get {
                return ResourceManager.GetString("ProductionSysPlanningSettings", resourceCulture);
            }
        }
        
        internal static string ProductionSysPrintouts {
            get {
                return ResourceManager.GetString("ProductionSysPrintouts", resourceCulture);
            }
        }
        
        internal static string ProductionSysPrintoutsUI {
            get {
                return ResourceManager.GetString("ProductionSysPrintoutsUI", resourceCulture);
            }
        }
        
        internal static string ProductionSysReport {
            get {
                return ResourceManager.GetString("ProductionSysReport", resourceCulture);
            }
        }
        
        internal static string ProductionSysReportCriteria {
            get {
                return ResourceManager.GetString("ProductionSysReportCriteria", resourceCulture);
            }
        }
        
        internal static string ProductionSysReportQuery {
            get {
                return ResourceManager.GetString("ProductionSysReportQuery", resourceCulture);
            }
        }
        
        internal static string ProductionSysSettings {
            get {
                return ResourceManager.GetString("ProductionSysSettings", resourceCulture);
            }
        }
        
        internal static string ProductionSysSystemRights {
            get {
                return ResourceManager.GetString("ProductionSysSystemRights", resourceCulture);
            }
        }
        
        internal static string ProductionSysUserLock {
            get {
                return ResourceManager.GetString("ProductionSysUserLock", resourceCulture);
            }
        }
        
        internal static string ProductionTimeUoM {
            get {
                return ResourceManager.GetString("ProductionTimeUoM", resourceCulture);
            }
        }
        
        internal static string ProductionTool {
            get {
                return ResourceManager.GetString("ProductionTool", resourceCulture);
            }
        }
        
        internal static string ProductionUserDepartment {
            get {
                return ResourceManager.GetString("ProductionUserDepartment", resourceCulture);
            }
        }
        
        internal static string ProductionWorker {
            get {
                return ResourceManager.GetString("ProductionWorker", resourceCulture);
            }
        }
        
        internal static string ProductionWorkerPermissions {
            get {
                return ResourceManager.GetString("ProductionWorkerPermissions", resourceCulture);
            }
        }
        
        internal static string ProductionXmlHistory {
            get {
                return ResourceManager.GetString("ProductionXmlHistory", resourceCulture);
            }
        }
        
        internal static string Scripts {
            get {
                return ResourceManager.GetString("Scripts", resourceCulture);
            }
        }
    }
}
