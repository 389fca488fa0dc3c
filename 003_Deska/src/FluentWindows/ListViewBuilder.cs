/*
 * Drives a details-view ListView for elements of one type. Columns are declared first, then each
 * row is added with its element and one value per column, and the element rides along in the row's
 * Tag. Clicking a header sorts through a sorter built on this builder, a right click can build a
 * context menu from the selected elements, and a double click passes the clicked row's element to
 * a callback. Rows use a monospaced font so right-aligned values padded with spaces line up.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Deska.FluentWindows
{
    public class ListViewBuilder<TElement> : ControlBuilder<ListViewBuilder<TElement>>
    {
        /// <summary>
        /// This runs parallel to the header list: AddItem reads the formatter and alignment of
        /// column i for value i.
        /// </summary>
        private List<ListViewColumn> columns = new List<ListViewColumn>();
        /// <summary>
        /// Created for the first context menu and reused for later ones.
        /// </summary>
        private ContextMenuBuilder contextMenuBuilder;
        private Func<IEnumerable<TElement>, Menus.ContextMenuConfiguration> itemContextMenuConfigurator;
        private Action<object> itemDoubleClickedAction;
        private ListViewSorter<TElement> sorter;

        /// <summary>
        /// Rebuilds the list on every read from the rows' Tag pairs, returning the elements in the
        /// ListView's selected-item order.
        /// </summary>
        public IList<TElement> SelectedElements
        {
            get
            {
                var result = new List<TElement>();
                foreach (var item in ListView.SelectedItems)
                {
                    var kvp = (KeyValuePair<TElement, object>)((ListViewItem)item).Tag;
                    result.Add(kvp.Key);
                }

                return result;
            }
        }

        public ListViewBuilder(ListView listView)
            : base(listView)
        {
            // The sorter is created before the column click handler is wired, because
            // OnColumnClickSort reads and sets its column and order.
            sorter = new ListViewSorter<TElement>(this);

            Dock(DockStyle.Fill);

            ListView.FullRowSelect = true;
            OnColumnClick(OnColumnClickSort);
            ListView.MouseClick += OnListViewMouseClick;

            // One strip is created here and refilled by ShowContextMenu each time a menu is shown.
            ListView.ContextMenuStrip = new ContextMenuStrip();
        }

        /// <summary>
        /// When a formatter is given, AddItem uses it instead of ToString for this column's values.
        /// Right alignment also turns on space padding in AddItem.
        /// </summary>
        public ListViewBuilder<TElement> AddColumn<T>(string headerText, HorizontalAlignment alignment, Func<object, string> formatFunc)
        {
            var column = new ColumnHeader
            {
                Text = headerText
            };
            column.AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
            column.TextAlign = alignment;
            ListView.Columns.Add(headerText);

            var c = new ListViewColumn
            {
                Alignment = alignment,
                ValueType = typeof(T),
                HeaderText = headerText,
                FormatFunc = formatFunc
            };
            columns.Add(c);
            return this;
        }

        /// <summary>
        /// Columns of int, double, DateTime and TimeSpan default to right alignment, and every
        /// other type defaults to left. No formatter is set.
        /// </summary>
        public ListViewBuilder<TElement> AddColumn<T>(string headerText)
        {
            HorizontalAlignment align = HorizontalAlignment.Left;
            if (typeof(T) == typeof(int) || typeof(T) == typeof(double) || typeof(T) == typeof(DateTime) || typeof(T) == typeof(TimeSpan))
            {
                align = HorizontalAlignment.Right;
            }

            return AddColumn<T>(headerText, align, null);
        }

        /// <summary>
        /// Values map to columns by position, so each value needs a column added before it. The
        /// first value becomes the row text and is stored next to the element in the row's Tag; the
        /// rest become subitems tagged with their raw values.
        /// </summary>
        public ListViewBuilder<TElement> AddItem(TElement tag, params object[] values)
        {
            var item = new ListViewItem();
            for (int i = 0; i < values.Length; ++i)
            {
                string text;
                if (columns[i].FormatFunc != null)
                {
                    text = columns[i].FormatFunc(values[i]);
                }
                else
                {
                    if (values[i] != null)
                    {
                        text = values[i].ToString();
                    }
                    else
                    {
                        text = string.Empty;
                    }
                }

                // Right-aligned text shorter than ten characters is padded on the left, so "42"
                // becomes eight spaces followed by "42". Longer text is left unchanged.
                if (columns[i].Alignment == HorizontalAlignment.Right && text.Length < 10)
                {
                    text = new string(' ', 10 - text.Length) + text;
                }

                if (i > 0)
                {
                    var subItem = new ListViewItem.ListViewSubItem(item, text);
                    subItem.Tag = values[i];
                    item.SubItems.Add(subItem);
                }
                else
                {
                    item.Tag = new KeyValuePair<TElement, object>(tag, values[i]);
                    item.Text = text;
                }
            }

            // The fixed-width font lets the space padding line up right-aligned values, and
            // UseItemStyleForSubItems applies that font to every subitem.
            item.Font = new Font("Courier New", 8);
            item.UseItemStyleForSubItems = true;
            ListView.Items.Add(item);
            return this;
        }

        public ListViewBuilder<TElement> AutoResizeColumns()
        {
            ListView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
            return this;
        }

        public ListViewBuilder<TElement> ItemContextMenuConfigurator(Func<IEnumerable<TElement>, Menus.ContextMenuConfiguration> configurator)
        {
            this.itemContextMenuConfigurator = configurator;
            return this;
        }

        public ListViewBuilder<TElement> OnColumnClick(ColumnClickEventHandler handler)
        {
            ListView.ColumnClick += handler.Invoke;
            return this;
        }

        public ListViewBuilder<TElement> OnItemDoubleClick(Action<object> itemDoubleClickedAction)
        {
            this.itemDoubleClickedAction = itemDoubleClickedAction;
            ListView.MouseDoubleClick += OnMouseDoubleClick;
            return this;
        }

        public ListViewBuilder<TElement> OnItemSelectionChanged(ListViewItemSelectionChangedEventHandler handler)
        {
            ListView.ItemSelectionChanged += handler.Invoke;
            return this;
        }

        protected ListView ListView
        {
            get { return (ListView)Control; }
        }

        protected object GetItemAssociatedObject(ListViewItem item)
        {
            return ((KeyValuePair<TElement, object>)item.Tag).Key;
        }

        /// <summary>
        /// Clicking the sorted column again flips the order from 1 to -1 or back, while a different
        /// column starts with order 1. Assigning the sorter and calling Sort reorders the rows at
        /// once.
        /// </summary>
        private void OnColumnClickSort(object sender, ColumnClickEventArgs e)
        {
            int column = e.Column;
            if (column == sorter.SortingColumn)
            {
                sorter.SortingOrder = -sorter.SortingOrder;
            }
            else
            {
                sorter.SortingColumn = column;
                sorter.SortingOrder = 1;
            }

            ListView.ListViewItemSorter = sorter;
            ListView.Sort();
        }

        /// <summary>
        /// Only right clicks open a context menu; other buttons are ignored.
        /// </summary>
        private void OnListViewMouseClick(object sender, MouseEventArgs e)
        {
            var hitInfo = ListView.HitTest(e.X, e.Y);
            if (hitInfo != null)
            {
                if ((e.Button & MouseButtons.Right) != 0)
                {
                    ConstructAndShowContextMenuIfNecessary(e, hitInfo);
                }
            }
        }

        /// <summary>
        /// The clicked row becomes the only selection before the callback receives its element.
        /// OnItemDoubleClick must have set the action beforehand.
        /// </summary>
        private void OnMouseDoubleClick(object sender, MouseEventArgs e)
        {
            var hit = ListView.HitTest(e.X, e.Y);
            if (hit != null)
            {
                ListView.SelectedItems.Clear();
                hit.Item.Selected = true;
                itemDoubleClickedAction(GetItemAssociatedObject(hit.Item));
            }
        }

        /// <summary>
        /// The clicked row is added to the selection, so the configurator sees it together with any
        /// rows already selected. A configuration with no items shows no menu.
        /// </summary>
        private void ConstructAndShowContextMenuIfNecessary(MouseEventArgs e, ListViewHitTestInfo hitTestInfo)
        {
            if (itemContextMenuConfigurator != null)
            {
                hitTestInfo.Item.Selected = true;
                var selectedItems = SelectedElements;
                var configuration = itemContextMenuConfigurator(selectedItems);
                if (configuration.MenuItems.Count > 0)
                {
                    ShowContextMenu(configuration, e.Location);
                }
            }
        }

        /// <summary>
        /// The shared strip is cleared and refilled for this configuration, then shown at the click
        /// point relative to the list.
        /// </summary>
        private void ShowContextMenu(Menus.ContextMenuConfiguration configuration, Point position)
        {
            if (contextMenuBuilder == null)
            {
                contextMenuBuilder = new ContextMenuBuilder();
            }

            contextMenuBuilder.Build(ListView.ContextMenuStrip, configuration);
            ListView.ContextMenuStrip.Show(ListView, position);
        }
    }
}
