using System.Threading.Tasks;
using System.Windows.Input;

namespace Sage.PL.Reports.Services.Interfaces.Keyboards
{
    /// <summary>
    /// Opens and closes the on-screen numeric keyboard; the shell shows it while
    /// IsNumericKeyboardOpen is true.
    /// </summary>
    public interface INumericKeyboardServices
    {
        bool IsNumericKeyboardOpen { get; }

        ICommand CloseNumericKeyboardCommand { get; }

        /// <summary>
        /// Opens the keyboard for the given item (e.g. the selected BOM line).
        /// </summary>
        Task Show(object item);

        Task Close();

        /// <summary>
        /// Closes the keyboard when it is open, otherwise opens it for the given item.
        /// </summary>
        Task ReverseVisibility(object item);
    }
}
