using Sage.PL.Reports.Common;

namespace Sage.PL.Reports.Services.Interfaces.ViewModels
{
    /// <summary>
    /// The stock issue screen, under which the application registers it (the locator's Bom).
    /// </summary>
    public interface IInventoryIssueViewModel : IViewModel
    {
    }
}
