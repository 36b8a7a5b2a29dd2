using System.Windows.Input;

namespace Sage.PL.Reports.Services.Interfaces.ViewModels
{
    /// <summary>
    /// The shell's state that other screens change: the top bar's switches and labels, the scan
    /// command and the licence check after a database change.
    /// </summary>
    public interface IShellViewModel
    {
        string IntegrationIconBackground { get; set; }

        string LoadingLabel { get; set; }

        bool NaviagtionButtonsEnabled { get; set; }

        bool IsLogoutEnabled { get; set; }

        ICommand CodeScannedCommand { get; set; }

        bool CheckLicenceForChanngedDatabase();
    }
}
