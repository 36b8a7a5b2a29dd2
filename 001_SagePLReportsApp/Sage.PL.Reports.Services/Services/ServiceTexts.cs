using Sage.PL.Reports.Common.Language;
using Sage.PL.Reports.Common.Language.MainManager;

namespace Sage.PL.Reports.Services.Services
{
    /// <summary>
    /// Texts of the services' own messages in the panel's current language.
    /// </summary>
    internal static class ServiceTexts
    {
        public static string Text(this ILanguageManager languageManager, string polish, string english)
        {
            return languageManager.Language == Language.English ? english : polish;
        }
    }
}
