namespace Sage.PL.Manufacturing.Module.Resources.StoredProcedures {
    /// <summary>
    ///   Klasa zasobu tekstowego o określonych sile dla wyszukiwania tekstów zlokalizowanych itd.
    /// </summary>
    // Ta klasa została automatycznie wygenerowana za pomocą narzędzia takiego jak ResXFileCodeGenerator
    // wersja 17.0.0.0.
    // Aby dodać lub usunąć element składowy, należy edytować plik zasobów, a następnie ponownie uruchomić narzędzie ResXFileCodeGenerator.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class StoredProcedures {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal StoredProcedures() {
        }
        
        /// <summary>
        ///   Zwraca buforowane wystąpienie elementu ResourceManager używane przez tę klasę.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Sage.PL.Manufacturing.Module.Resources.StoredProcedures.StoredProcedures", typeof(StoredProcedures).Assembly);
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
        
        internal static string DeleteClassifications {
            get {
                return ResourceManager.GetString("DeleteClassifications", resourceCulture);
            }
        }
        
        internal static string GetAllDeliveriesCode {
            get {
                return ResourceManager.GetString("GetAllDeliveriesCode", resourceCulture);
            }
        }
        
        internal static string GetContractorsFromPlan {
            get {
                return ResourceManager.GetString("GetContractorsFromPlan", resourceCulture);
            }
        }
        
        internal static string GetOrdersFromPlan {
            get {
                return ResourceManager.GetString("GetOrdersFromPlan", resourceCulture);
            }
        }
        
        internal static string LastPriceIncomeDocuments {
            get {
                return ResourceManager.GetString("LastPriceIncomeDocuments", resourceCulture);
            }
        }
        
        internal static string mf_proc {
            get {
                return ResourceManager.GetString("mf_proc", resourceCulture);
            }
        }
        
        internal static string ProductionCreateDocumentFromBuffer {
            get {
                return ResourceManager.GetString("ProductionCreateDocumentFromBuffer", resourceCulture);
            }
        }
        
        internal static string ProductionCreateInventoryDocumentHeader {
            get {
                return ResourceManager.GetString("ProductionCreateInventoryDocumentHeader", resourceCulture);
            }
        }
        
        internal static string ProductionCreateInventoryDocumentPositions {
            get {
                return ResourceManager.GetString("ProductionCreateInventoryDocumentPositions", resourceCulture);
            }
        }
        
        internal static string ProductionCreateInventoryReciveDocumentHeader {
            get {
                return ResourceManager.GetString("ProductionCreateInventoryReciveDocumentHeader", resourceCulture);
            }
        }
        
        internal static string ProductionCreateInventoryReciveDocumentPositions {
            get {
                return ResourceManager.GetString("ProductionCreateInventoryReciveDocumentPositions", resourceCulture);
            }
        }
        
        internal static string ProductionCreateInventoryStockTransferDocumentHeader {
            get {
                return ResourceManager.GetString("ProductionCreateInventoryStockTransferDocumentHeader", resourceCulture);
            }
        }
        
        internal static string ProductionCreateInventoryStockTransferDocumentPositions {
            get {
                return ResourceManager.GetString("ProductionCreateInventoryStockTransferDocumentPositions", resourceCulture);
            }
        }
        
        internal static string ProductionSetFromXMLDocumentToBuffer {
            get {
                return ResourceManager.GetString("ProductionSetFromXMLDocumentToBuffer", resourceCulture);
            }
        }
        
        internal static string ProductionSetFromXMLInventoryDocumentHeader {
            get {
                return ResourceManager.GetString("ProductionSetFromXMLInventoryDocumentHeader", resourceCulture);
            }
        }
        
        internal static string ProductionSetFromXMLInventoryDocumentPositions {
            get {
                return ResourceManager.GetString("ProductionSetFromXMLInventoryDocumentPositions", resourceCulture);
            }
        }
        
        internal static string ProductionSetFromXMLInventoryDocumentXMLToTempTables {
            get {
                return ResourceManager.GetString("ProductionSetFromXMLInventoryDocumentXMLToTempTables", resourceCulture);
            }
        }
        
        internal static string ProductionSetFromXMLInventoryReceiveDocumentHeader {
            get {
                return ResourceManager.GetString("ProductionSetFromXMLInventoryReceiveDocumentHeader", resourceCulture);
            }
        }
        
        internal static string ProductionSetFromXMLInventoryReceiveDocumentPositions {
            get {
                return ResourceManager.GetString("ProductionSetFromXMLInventoryReceiveDocumentPositions", resourceCulture);
            }
        }
        
        internal static string ProductionSetFromXMLInventoryStockTransferDocumentHeader {
            get {
                return ResourceManager.GetString("ProductionSetFromXMLInventoryStockTransferDocumentHeader", resourceCulture);
            }
        }
        
        internal static string ProductionSetFromXMLInventoryStockTransferDocumentPositions {
            get {
                return ResourceManager.GetString("ProductionSetFromXMLInventoryStockTransferDocumentPositions", resourceCulture);
            }
        }
        
        internal static string UpdateClassifications {
            get {
                return ResourceManager.GetString("UpdateClassifications", resourceCulture);
            }
        }
    }
}
