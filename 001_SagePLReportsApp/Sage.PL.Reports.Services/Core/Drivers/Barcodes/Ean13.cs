using System.Linq;

namespace Sage.PL.Reports.Core.Drivers.Barcodes
{
    /// <summary>
    /// EAN-13 product codes, as printed on product labels and scanned from packages.
    /// </summary>
    public static class Ean13
    {
        /// <summary>
        /// True when the code has 13 digits and its last digit is the check digit of the first twelve.
        /// </summary>
        public static bool IsValid(string code)
        {
            if (code == null || code.Length != 13 || !code.All(char.IsDigit))
            {
                return false;
            }

            var sum = code.Take(12).Select((c, i) => (c - '0') * (i % 2 == 0 ? 1 : 3)).Sum();
            return (10 - sum % 10) % 10 == code[12] - '0';
        }
    }
}
