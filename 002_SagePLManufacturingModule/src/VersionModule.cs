using System;

namespace Sage.PL.Manufacturing.Module
{
    /// <summary>
    /// Klasa zwracająca wersję assembly modułu
    /// </summary>
    public static class VersionModule
    {
        /// <summary>
        /// Wersja assembly modułu
        /// </summary>
        public static Version AssemblyVersion => typeof(VersionModule).Assembly.GetName().Version;
    }
}
