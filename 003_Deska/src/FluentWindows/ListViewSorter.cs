/*
 * Orders two ListView items by one column's stored value rather than by displayed text. The result
 * is multiplied by SortingOrder, which sets the direction. Column 0 and the initial -1 read the
 * Value of the KeyValuePair stored in the item's Tag; any higher column reads that sub-item's Tag.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace Deska.FluentWindows
{
    internal sealed class ListViewSorter<TElement> : IComparer
    {
        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        private readonly ListViewBuilder<TElement> listViewBuilder;
        /// <summary>
        /// Starts at 0, which makes every pair compare equal until it is set; 1 keeps the natural
        /// order and -1 reverses it.
        /// </summary>
        private int sortingOrder;
        private int sortingColumn = -1;

        public ListViewSorter(ListViewBuilder<TElement> listViewBuilder)
        {
            this.listViewBuilder = listViewBuilder;
        }

        public int SortingColumn
        {
            get { return sortingColumn; }
            set { sortingColumn = value; }
        }

        public int SortingOrder
        {
            get { return sortingOrder; }
            set { sortingOrder = value; }
        }

        public int Compare(object x, object y)
        {
            var itemX = (ListViewItem) x;
            var itemY = (ListViewItem) y;

            object ox;
            object oy;

            // Only columns above 0 use sub-items, because column 0 is the item itself and its
            // value lives in the item Tag.
            if (sortingColumn > 0)
            {
                var subItemX = itemX.SubItems[sortingColumn];
                var subItemY = itemY.SubItems[sortingColumn];
                ox = subItemX.Tag;
                oy = subItemY.Tag;
            }
            else
            {
                ox = ((KeyValuePair<TElement, object>) itemX.Tag).Value;
                oy = ((KeyValuePair<TElement, object>) itemY.Tag).Value;
            }

            // Comparer.Default places null before any non-null value and throws ArgumentException
            // for values that cannot be compared. Example: ox = 3, oy = 5, order -1 gives -1 * -1
            // = 1, so X sorts after Y.
            return sortingOrder * Comparer.Default.Compare(ox, oy);
        }
    }
}
