/*
 * Adds an in-place Sort extension that reorders an ObservableCollection through Move calls instead
 * of rebuilding it, so bound views receive move notifications rather than a reset.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace SeldaLor.Utilities
{
    /// <summary>
    /// ObservableCollection 帮助类
    /// </summary>
    internal static class ObservableCollectionHelper
    {
        /// <summary>
        /// 排序
        /// </summary>
        /// <typeparam name="TSource"></typeparam>
        /// <typeparam name="TKey"></typeparam>
        /// <param name="collection"></param>
        /// <param name="keySelector"></param>
        public static void Sort<TSource, TKey>(this ObservableCollection<TSource> collection, Func<TSource, TKey> keySelector)
        {
            // OrderBy is a stable sort, so items with equal keys keep their current relative
            // order.
            var sorted = collection.OrderBy(keySelector).ToList();
            for (var i = 0; i < sorted.Count; i++)
            {
                // After step i, positions 0 to i match the sorted list; e.g. [c,a,b] moves a to 0,
                // giving [a,c,b], then b to 1, giving [a,b,c]. The search starts at i, so an equal
                // item already placed stays.
                collection.Move(collection.ToList().IndexOf(sorted[i], i), i);
            }
        }
    }
}
