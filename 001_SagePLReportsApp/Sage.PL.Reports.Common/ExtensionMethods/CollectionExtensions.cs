/*
 * Copies a sequence into a new ObservableCollection, so later changes to the source don't reach
 * it; a null source throws.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Sage.PL.Reports.Common.ExtensionMethods
{
    /// <summary>
    /// Collection extension methods.
    /// </summary>
    public static class CollectionExtensions
    {
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source)
        {
            return new ObservableCollection<T>(source);
        }
    }
}
