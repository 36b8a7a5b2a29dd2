/*
 * Main menu tile captions. Each one is chosen through TextManager.Text on every get, so a switch
 * shows once Refresh re-raises them; English is returned only for Language.English.
 */
namespace Sage.PL.Reports.Common.Language.MainManager
{
    /// <summary>
    /// Captions of the main menu tiles.
    /// </summary>
    public class MainManager : TextManager
    {
        public MainManager(ILanguageManager languageManager) : base(languageManager)
        {
        }

        public string WorkCard => Text("Karta pracy", "Work card");
        public string OwnOperations => Text("Moje operacje", "My operations");
        public string Documentation => Text("Dokumentacja", "Documentation");
        public string InventoryOperations => Text("Operacje magazynowe", "Inventory operations");
    }
}
