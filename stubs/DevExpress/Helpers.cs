// Stand-in for the DevExpress WPF controls: the decimal conversion and list search helpers.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace DevExpress.Xpf.Editors.Helpers
{
    public static class ObjectToDecimalConverter
    {
        /// <summary>
        /// Converts the value with the current culture; returns 0 when it cannot be converted.
        /// </summary>
        public static decimal TryConvertToDecimal(object value)
        {
            try
            {
                return Convert.ToDecimal(value, CultureInfo.CurrentCulture);
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            {
                return decimal.Zero;
            }
        }
    }
}

namespace DevExpress.Data.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Returns the index of the first item matching <paramref name="predicate"/>, or -1.
        /// </summary>
        public static int FindIndex<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            int index = 0;
            foreach (T item in source)
            {
                if (predicate(item))
                {
                    return index;
                }

                index++;
            }

            return -1;
        }
    }
}
