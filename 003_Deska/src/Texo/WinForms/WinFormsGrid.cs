using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Valtenor.Common.Events;

namespace Deska.Texo.WinForms
{
	/// <summary>
	/// Presents items as rows of a details list view. Each row's Tag holds the original item and its
	/// cells come from the formatting function given to Initialize.
	/// </summary>
	[SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
	public class WinFormsGrid : WinFormsTexoGuiElementBase, IGrid
	{
		private int? alternatingRowColor;
		private bool autoSizeColumns;
		private Func<object, bool> checkBoxCallbackFunc;
		private readonly WinFormsTexoFactory factory;
		private Func<object, IEnumerable<string>> itemFormattingFunc;
		private GenericEventHandler<int, bool> itemCheckedEventHandler;
		private bool isFluid = true;
		private readonly ListView listView;
		private EventHandler selectionChangedHandler;
		/// <summary>
		/// While true, selection and check-change callbacks are not raised and rows are not
		/// recoloured or resized until Commit or ResumeLayout.
		/// </summary>
		private bool suspended;

		public WinFormsGrid(WinFormsTexoFactory factory)
		{
			this.factory = factory;
			listView = new ListView();
			listView.View = View.Details;
			listView.FullRowSelect = true;
			listView.HideSelection = false;
			listView.ShowItemToolTips = true;
			listView.MultiSelect = false;
			listView.ItemChecked += OnItemChecked;
			listView.ItemSelectionChanged += OnItemSelectionChanged;
		}

		public override Control Control
		{
			get { return listView; }
		}

		public override bool IsFluid
		{
			get { return isFluid; }
			set { isFluid = value; }
		}

		public bool AllowMultiSelect
		{
			get { return listView.MultiSelect; }
			set { listView.MultiSelect = value; }
		}

		/// <summary>
		/// Packed ARGB background of every second row; null leaves all rows in the list's colour.
		/// </summary>
		public int? AlternatingRowColor
		{
			get { return alternatingRowColor; }
			set
			{
				alternatingRowColor = value;
				ColorRows();
			}
		}

		public bool AutoSizeColumns
		{
			get { return autoSizeColumns; }
			set
			{
				autoSizeColumns = value;
				ResizeColumns();
			}
		}

		public int Height
		{
			get { return Control.Height; }
			set { Control.Height = value; }
		}

		public int ItemsCount
		{
			get { return listView.Items.Count; }
		}

		public bool ShowGridLines
		{
			get { return listView.GridLines; }
			set { listView.GridLines = value; }
		}

		public void AddItem(object item, string toolTipText)
		{
			listView.Items.Add(ConstructListViewItem(item, toolTipText));
			AfterItemsChanged();
		}

		public void Clear()
		{
			listView.Items.Clear();
		}

		public void ClearSelection()
		{
			listView.SelectedItems.Clear();
		}

		/// <summary>
		/// Applies the row colours and column widths to the items changed since SuspendLayout.
		/// </summary>
		public void Commit()
		{
			ColorRows();
			ResizeColumns();
		}

		public void Initialize(Func<object, IEnumerable<string>> itemFormattingFunc)
		{
			this.itemFormattingFunc = itemFormattingFunc;
		}

		public void InsertItem(object item, int itemPosition, string toolTipText)
		{
			// itemPosition must lie between 0 and ItemsCount, otherwise Insert throws.
			listView.Items.Insert(itemPosition, ConstructListViewItem(item, toolTipText));
			AfterItemsChanged();
		}

		public IList<TItem> ListSelectedItems<TItem>()
		{
			// In display order; each selected item's Tag must be a TItem or the cast throws.
			return listView.SelectedItems.Cast<ListViewItem>().Select(x => (TItem)x.Tag).ToList();
		}

		public void RemoveItem(int itemPosition)
		{
			listView.Items.RemoveAt(itemPosition);
			AfterItemsChanged();
		}

		public void ResumeLayout()
		{
			listView.EndUpdate();
			suspended = false;
			Commit();
		}

		/// <summary>
		/// Index 0 of the state images shows the unchecked state and index 1 the checked state.
		/// </summary>
		public void SetCheckBoxesImages(string uncheckedImageId, string checkedImageId)
		{
			var imageList = new ImageList();
			imageList.Images.Add((Image)factory.GetImageResource(uncheckedImageId, true));
			imageList.Images.Add((Image)factory.GetImageResource(checkedImageId, true));
			listView.StateImageList = imageList;
		}

		/// <summary>
		/// Replaces the columns with one column per title.
		/// </summary>
		public void SetHeaderColumnTitles(params string[] titles)
		{
			listView.Columns.Clear();
			foreach (string title in titles)
			{
				listView.Columns.Add(title);
			}
			ResizeColumns();
		}

		public void SetHeaderColumnWidth(int columnIndex, int width)
		{
			listView.Columns[columnIndex].Width = width;
		}

		public void SelectItem(int itemIndex)
		{
			// Clears earlier selections so only the given item ends up selected.
			listView.SelectedIndices.Clear();
			listView.Items[itemIndex].Selected = true;
			listView.Items[itemIndex].EnsureVisible();
		}

		/// <summary>
		/// The callback is applied only to items added afterwards.
		/// </summary>
		public void ShowCheckBoxes(Func<object, bool> callbackFunc)
		{
			listView.CheckBoxes = true;
			checkBoxCallbackFunc = callbackFunc;
		}

		public void SuspendLayout()
		{
			// Set before suspending so changes made from now on do not raise callbacks.
			suspended = true;
			listView.BeginUpdate();
		}

		public void WhenItemCheckBoxIsClicked(GenericEventHandler<int, bool> handler)
		{
			itemCheckedEventHandler = handler;
		}

		public void WhenItemIsActivated(EventHandler handler)
		{
			listView.ItemActivate += handler;
		}

		/// <summary>
		/// Reports the first selected index; a double-click with nothing selected reports nothing.
		/// </summary>
		public void WhenItemIsDoubleClicked(GenericEventHandler<int> handler)
		{
			listView.MouseDoubleClick += (sender, args) =>
				{
					if (listView.SelectedIndices.Count > 0)
					{
						handler.Invoke(this, new EventArgs<int>(listView.SelectedIndices[0]));
					}
				};
		}

		public void WhenSelectionChanges(EventHandler handler)
		{
			selectionChangedHandler = handler;
		}

		private void AfterItemsChanged()
		{
			if (!suspended)
			{
				Commit();
			}
		}

		private void ColorRows()
		{
			// Rows shift on insert and remove, so all rows are coloured again.
			for (int i = 0; i < listView.Items.Count; i++)
			{
				listView.Items[i].BackColor = alternatingRowColor.HasValue && i % 2 == 1
					? Color.FromArgb(alternatingRowColor.Value)
					: listView.BackColor;
			}
		}

		/// <summary>
		/// Without items, the columns are fitted to their titles.
		/// </summary>
		private void ResizeColumns()
		{
			if (autoSizeColumns && listView.Columns.Count > 0)
			{
				listView.AutoResizeColumns(listView.Items.Count > 0
					? ColumnHeaderAutoResizeStyle.ColumnContent
					: ColumnHeaderAutoResizeStyle.HeaderSize);
			}
		}

		/// <summary>
		/// Without a formatting function the item's ToString fills the first cell.
		/// </summary>
		private ListViewItem ConstructListViewItem(object item, string toolTipText)
		{
			string[] cells = itemFormattingFunc != null
				? itemFormattingFunc(item).ToArray()
				: new[] { item.ToString() };
			var lvi = new ListViewItem(cells);
			lvi.Tag = item;
			lvi.ToolTipText = toolTipText;
			if (checkBoxCallbackFunc != null)
			{
				lvi.Checked = checkBoxCallbackFunc(item);
			}
			return lvi;
		}

		private void OnItemChecked(object sender, ItemCheckedEventArgs e)
		{
			if (!suspended && itemCheckedEventHandler != null)
			{
				itemCheckedEventHandler.Invoke(this, new EventArgs<int, bool>(e.Item.Index, e.Item.Checked));
			}
		}

		private void OnItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
		{
			if (!suspended && selectionChangedHandler != null)
			{
				selectionChangedHandler.Invoke(this, EventArgs.Empty);
			}
		}
	}
}
