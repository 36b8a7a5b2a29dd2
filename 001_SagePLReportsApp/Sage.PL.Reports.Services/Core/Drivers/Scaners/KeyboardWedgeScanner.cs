using System.Linq;

namespace Sage.PL.Reports.Core.Drivers.Scaners
{
    /// <summary>
    /// A keyboard-wedge scanner types the code into the focused field and ends it with its
    /// terminator (Enter, Tab) or other control characters.
    /// </summary>
    public static class KeyboardWedgeScanner
    {
        /// <summary>
        /// The code as scanned, without control characters and surrounding blanks; null when nothing is left.
        /// </summary>
        public static string ReadCode(string typedText)
        {
            var code = new string((typedText ?? string.Empty).Where(c => !char.IsControl(c)).ToArray()).Trim();
            return code.Length == 0 ? null : code;
        }
    }
}
