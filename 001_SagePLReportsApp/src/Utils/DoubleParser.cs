/*
 * Parses text as a double with either a comma or a dot as the decimal mark, so "2,5" becomes "2.5"
 * and parses as 2.5.
 */
using System;
using System.Globalization;
using System.Linq;

namespace Sage.PL.Reports.App.Utils
{
    public static class DoubleParser
    {
        public static double DoubleParse(string textValue)
        {
            if (textValue.Contains(","))
                textValue = textValue.Replace(',', '.');

            return double.Parse(textValue, CultureInfo.InvariantCulture);
        }
    }
}
