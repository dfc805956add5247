using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PelriFen.Core.ExtensionMethods
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// False for null as well as for an empty sequence.
        /// </summary>
        public static bool HasItems<T>(this IEnumerable<T> items)
        {
            return items != null && items.Any();
        }

        /// <summary>
        /// True for null as well as for an empty sequence.
        /// </summary>
        public static bool IsNullOrEmtpy<T>(this IEnumerable<T> items)
        {
            return !items.HasItems();
        }

        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> items)
        {
            return new ObservableCollection<T>(items);
        }
    }
}
