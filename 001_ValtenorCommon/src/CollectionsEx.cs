namespace Valtenor.Common
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    /// <summary>
    /// Extension methods for collections.
    /// </summary>
    public static class CollectionsEx
    {
        /// <summary>
        /// Joins the string forms of the items with the separator.
        /// </summary>
        /// <typeparam name="T">The item type.</typeparam>
        /// <param name="items">The items.</param>
        /// <param name="toString">Converts an item to a string.</param>
        /// <param name="separator">The separator.</param>
        /// <returns>The joined string.</returns>
        public static string Concat<T>(this IEnumerable<T> items, Func<T, string> toString, string separator)
        {
            StringBuilder builder = new StringBuilder();
            foreach (T item in items)
            {
                if (builder.Length > 0)
                {
                    builder.Append(separator);
                }

                builder.Append(toString(item));
            }

            return builder.ToString();
        }

        /// <summary>
        /// Joins the string forms of <paramref name="count"/> items starting at <paramref name="start"/>.
        /// </summary>
        /// <typeparam name="T">The item type.</typeparam>
        /// <param name="items">The items.</param>
        /// <param name="toString">Converts an item to a string.</param>
        /// <param name="separator">The separator.</param>
        /// <param name="start">The index of the first item.</param>
        /// <param name="count">The number of items.</param>
        /// <returns>The joined string.</returns>
        public static string Concat<T>(this IList<T> items, Func<T, string> toString, string separator, int start, int count)
        {
            StringBuilder builder = new StringBuilder();
            for (int i = start; i < start + count; i++)
            {
                if (i > start)
                {
                    builder.Append(separator);
                }

                builder.Append(toString(items[i]));
            }

            return builder.ToString();
        }

        /// <summary>
        /// Creates a list with deep copies of the items.
        /// </summary>
        /// <typeparam name="T">The item type.</typeparam>
        /// <param name="list">The list.</param>
        /// <returns>The copy.</returns>
        public static List<T> CloneDeep<T>(this List<T> list) where T : IDeepCloneable
        {
            List<T> clone = new List<T>(list.Count);
            foreach (T item in list)
            {
                clone.Add(item == null ? item : (T)item.CloneDeep());
            }

            return clone;
        }
    }
}
