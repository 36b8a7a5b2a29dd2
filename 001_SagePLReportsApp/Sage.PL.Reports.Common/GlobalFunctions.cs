using System.IO;

namespace Sage.PL.Reports.Common
{
    /// <summary>
    /// Small helpers shared by the panel's screens.
    /// </summary>
    public static class GlobalFunctions
    {
        public static Stream ByteArrayToStream(byte[] data)
        {
            return new MemoryStream(data);
        }

        /// <summary>
        /// Appends a line "label value" to text when value is not empty; otherwise returns text
        /// unchanged.
        /// </summary>
        public static string ContactString(string text, string label, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return text;
            }

            return text + label + value + "\n";
        }
    }
}
