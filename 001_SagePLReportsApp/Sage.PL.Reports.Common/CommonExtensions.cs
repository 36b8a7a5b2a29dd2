using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using Sage.PL.Reports.Common.ExtensionMethods;

namespace Sage.PL.Reports.Common
{
    /// <summary>
    /// Extension methods for files that import Sage.PL.Reports.Common.
    /// </summary>
    public static class CommonExtensions
    {
        /// <summary>
        /// Same as ExtensionMethods.CollectionExtensions.ToObservableCollection, for files that
        /// import this namespace rather than that one (import only one of the two).
        /// </summary>
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source)
        {
            return CollectionExtensions.ToObservableCollection(source);
        }

        /// <summary>
        /// Brush of a colour written as "#RRGGBB", "#AARRGGBB" or a colour name. The brush is
        /// frozen, so it may be made on any thread and used on the UI thread.
        /// </summary>
        public static SolidColorBrush ToSolidColorBrush(this string color)
        {
            var brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(color));
            brush.Freeze();
            return brush;
        }

        /// <summary>
        /// True when any item passes the check (e.g. has a given property set).
        /// </summary>
        public static bool IsAnyPropertyNotNull<T>(this IEnumerable<T> source, Func<T, bool> check)
        {
            return source != null && source.Any(check);
        }
    }
}
