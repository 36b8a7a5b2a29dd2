namespace Sage.PL.Manufacturing.Module.Resources.Upgrade {
    /// <summary>
    ///   Klasa zasobu tekstowego o określonych sile dla wyszukiwania tekstów zlokalizowanych itd.
    /// </summary>
    // Ta klasa została automatycznie wygenerowana za pomocą narzędzia takiego jak ResXFileCodeGenerator
    // wersja 15.0.0.0.
    // Aby dodać lub usunąć element składowy, należy edytować plik zasobów, a następnie ponownie uruchomić narzędzie ResXFileCodeGenerator.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Upgrade {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Upgrade() {
        }
        
        /// <summary>
        ///   Zwraca buforowane wystąpienie elementu ResourceManager używane przez tę klasę.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Sage.PL.Manufacturing.Module.Resources.Upgrade.Upgrade", typeof(Upgrade).Assembly);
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
        
        internal static string Upgrade_2015_2015B {
            get {
                return ResourceManager.GetString("Upgrade_2015_2015B", resourceCulture);
            }
        }
        
        internal static string Upgrade_2015B_2015C {
            get {
                return ResourceManager.GetString("Upgrade_2015B_2015C", resourceCulture);
            }
        }
        
        internal static string Upgrade_20182_20182A {
            get {
                return ResourceManager.GetString("Upgrade_20182_20182A", resourceCulture);
            }
        }
        
        internal static string Upgrade_2019_2019A {
            get {
                return ResourceManager.GetString("Upgrade_2019_2019A", resourceCulture);
            }
        }
        
        internal static string Upgrade_20191_20192 {
            get {
                return ResourceManager.GetString("Upgrade_20191_20192", resourceCulture);
            }
        }
        
        internal static string Upgrade_20192_20192A {
            get {
                return ResourceManager.GetString("Upgrade_20192_20192A", resourceCulture);
            }
        }
        
        internal static string Upgrade_20192A_2020 {
            get {
                return ResourceManager.GetString("Upgrade_20192A_2020", resourceCulture);
            }
        }
        
        internal static string Upgrade_2019A_2019B {
            get {
                return ResourceManager.GetString("Upgrade_2019A_2019B", resourceCulture);
            }
        }
        
        internal static string Upgrade_2019B_20191 {
            get {
                return ResourceManager.GetString("Upgrade_2019B_20191", resourceCulture);
            }
        }
        
        internal static string Upgrade_2020_20201 {
            get {
                return ResourceManager.GetString("Upgrade_2020_20201", resourceCulture);
            }
        }
        
        internal static string Upgrade_20201_20202 {
            get {
                return ResourceManager.GetString("Upgrade_20201_20202", resourceCulture);
            }
        }
        
        internal static string Upgrade_20202_20204 {
            get {
                return ResourceManager.GetString("Upgrade_20202_20204", resourceCulture);
            }
        }
        
        internal static string Upgrade_20204_20205 {
            get {
                return ResourceManager.GetString("Upgrade_20204_20205", resourceCulture);
            }
        }
        
        internal static string Upgrade_20205_2021 {
            get {
                return ResourceManager.GetString("Upgrade_20205_2021", resourceCulture);
            }
        }
        
        internal static string Upgrade_2021_2021A {
            get {
                return ResourceManager.GetString("Upgrade_2021_2021A", resourceCulture);
            }
        }
        
        internal static string Upgrade_20211_20211A {
            get {
                return ResourceManager.GetString("Upgrade_20211_20211A", resourceCulture);
            }
        }
        
        internal static string Upgrade_20211A_20212 {
            get {
                return ResourceManager.GetString("Upgrade_20211A_20212", resourceCulture);
            }
        }
        
        internal static string Upgrade_20212_20213 {
            get {
                return ResourceManager.GetString("Upgrade_20212_20213", resourceCulture);
            }
        }
        
        internal static string Upgrade_20213_2022 {
            get {
                return ResourceManager.GetString("Upgrade_20213_2022", resourceCulture);
            }
        }

        internal static string Upgrade_2021A_20211 {
            get {
                return ResourceManager.GetString("Upgrade_2021A_20211", resourceCulture);
            }
        }

        internal static string Upgrade_2022_20221 {
            get {
                return ResourceManager.GetString("Upgrade_2022_20221", resourceCulture);
            }
        }

        internal static string Upgrade_20221_20222 {
            get {
                return ResourceManager.GetString("Upgrade_20221_20222", resourceCulture);
            }
        }

        internal static string Upgrade_20222_2023 {
            get {
                return ResourceManager.GetString("Upgrade_20222_2023", resourceCulture);
            }
        }

        internal static string Upgrade_2023_20231 {
            get {
                return ResourceManager.GetString("Upgrade_2023_20231", resourceCulture);
            }
        }
    }
}
