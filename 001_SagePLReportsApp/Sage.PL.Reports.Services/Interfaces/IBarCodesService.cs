using System.Threading.Tasks;
using System.Windows;

namespace Sage.PL.Reports.Services.Interfaces
{
    /// <summary>
    /// The scan field of the shell and what a scanned code means.
    /// </summary>
    public interface IBarCodesService
    {
        /// <summary>
        /// The text of the scan field (bound to it).
        /// </summary>
        string ScannedText { get; set; }

        /// <summary>
        /// The field the scanner types into.
        /// </summary>
        UIElement FocusableElement { get; set; }

        void SetFocus();

        /// <summary>
        /// Empties the scan field and acts on the code: outside the login screen it is an order
        /// number, which the order screen looks up before the work card is shown and refreshed.
        /// </summary>
        Task CodeScanned(string code);
    }
}
