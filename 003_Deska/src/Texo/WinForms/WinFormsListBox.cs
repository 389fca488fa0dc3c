/*
 * Presents a single-column WinForms ListView in details mode as a Texo list box. Each row shows
 * the item's ToString text and keeps the item itself in Tag, which ListSelectedItems casts back to
 * the caller's type. Check-box state comes from a callback given to ShowCheckBoxes. Check and
 * selection events are forwarded to stored handlers, except while the suspended flag is set
 * between SuspendLayout and ResumeLayout.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using Valtenor.Common.Events;

namespace Deska.Texo.WinForms
{
	[SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
	public class WinFormsListBox : WinFormsTexoGuiElementBase, IListBox
	{
		private System.Func<object, bool> callbackFunc;
		private readonly WinFormsTexoFactory factory;
		private ColumnHeader header;
		private GenericEventHandler<int, bool> itemCheckedEventHandler;
		private System.EventHandler selectionChangedHandler;
		private readonly ListView listView;
		/// <summary>
		/// Set by SuspendLayout and cleared by ResumeLayout; while it is true, ItemChecked and
		/// OnItemSelectionChanged report nothing, so changes made in between go unreported.
		/// </summary>
		private bool suspended;
		private bool isFluid = true;

		public WinFormsListBox(WinFormsTexoFactory factory)
		{
			this.factory = factory;
			listView = new ListView();
			listView.View = View.Details;
			listView.FullRowSelect = true;
			listView.HideSelection = false;
			listView.ShowItemToolTips = true;
			header = new ColumnHeader();
			// The header width is refitted to the content again after every AddItem and
			// InsertItem.
			header.AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
			listView.Columns.Add(header);
		}

		public override Control Control
		{
			get { return listView; }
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

		public override bool IsFluid
		{
			get { return isFluid;  }
			set { isFluid = value; }
		}

		public bool ShowHeader
		{
			get { return listView.HeaderStyle != ColumnHeaderStyle.None; }
			set { listView.HeaderStyle = value ? ColumnHeaderStyle.Clickable : ColumnHeaderStyle.None; }
		}

		public void AddItem(object item, string toolTipText)
		{
			var lvi = ConstructListViewItem(item, toolTipText);
			listView.Items.Add(lvi);
			header.AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
		}

		public void Clear()
		{
			listView.Items.Clear();
		}

		public void ClearSelection()
		{
			listView.SelectedItems.Clear();
		}

		public void Commit()
		{}

		public void InsertItem(object item, int itemPosition, string toolTipText)
		{
			var lvi = ConstructListViewItem(item, toolTipText);
			listView.Items.Insert(itemPosition, lvi);
			header.AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
		}

		public System.Collections.Generic.IList<TItem> ListSelectedItems<TItem>()
		{
			List<TItem> items = new List<TItem>();
			foreach (ListViewItem item in listView.Items)
			{
				if (item.Selected)
				{
					// Throws InvalidCastException if a selected row's Tag is not a TItem.
					items.Add((TItem) item.Tag);
				}
			}
			return items;
		}

		public void RemoveItem(int itemPosition)
		{
			listView.Items.RemoveAt(itemPosition);
		}

		public void ResumeLayout()
		{
			listView.ResumeLayout();
			suspended = false;
		}

		public void SetCheckBoxesImages(string uncheckedImageId, string checkedImageId)
		{
            ImageList imageList = new ImageList();
            // With check boxes on, the ListView draws state image 0 for unchecked rows and 1 for
            // checked ones, so the order of these two adds matters.
            imageList.Images.Add((Image) factory.GetImageResource(uncheckedImageId, true));
            imageList.Images.Add((Image) factory.GetImageResource(checkedImageId, true));
			listView.StateImageList = imageList;
		}

		public void SetHeaderText(string text)
		{
			// Column 0 is the single column created in the constructor.
			listView.Columns[0].Text = text;
		}

		public void SelectItem(int itemIndex)
		{
			// Clearing first leaves exactly one selected row; an index outside the list throws
			// ArgumentOutOfRangeException.
			listView.SelectedIndices.Clear();
			listView.Items[itemIndex].Selected = true;
		}

		public void ShowCheckBoxes(System.Func<object, bool> callbackFunc)
		{
			listView.CheckBoxes = true;
			// The callback only affects rows built after this call; existing rows keep their
			// current checked state.
			this.callbackFunc = callbackFunc;
		}

		public void SuspendLayout()
		{
			suspended = true;
			listView.SuspendLayout();
		}

		public void WhenItemCheckBoxIsClicked(GenericEventHandler<int, bool> handler)
		{
			listView.ItemChecked += ItemChecked;
			itemCheckedEventHandler = handler;
		}

		public void WhenItemIsActivated(System.EventHandler handler)
		{
			listView.ItemActivate += handler;
		}

		public void WhenItemIsDoubleClicked(GenericEventHandler<int> handler)
		{
			listView.MouseDoubleClick += (sender, args) =>
				                                                   {
				                                                   	// Reports only the first selected index, and nothing
				                                                   	// when the click leaves no row selected.
				                                                   	if (listView.SelectedIndices.Count > 0)
				                                                   	{
				                                                   		handler.Invoke(this, new EventArgs<int>(listView.SelectedIndices[0]));
				                                                   	}
				                                                   };
		}

		public void WhenSelectionChanges(System.EventHandler handler)
		{
			selectionChangedHandler = handler;
			listView.ItemSelectionChanged += OnItemSelectionChanged;
		}

		private ListViewItem ConstructListViewItem(object item, string toolTipText)
		{
			// item.ToString() supplies both the row text and a duplicate sub-item, so item must
			// not be null.
			var lvi = new ListViewItem(item.ToString());
			lvi.SubItems.Add(item.ToString());
			lvi.Tag = item;
			lvi.ToolTipText = toolTipText;
			if (callbackFunc != null)
			{
				lvi.Checked = callbackFunc(item);
			}
			return lvi;
		}

		private void ItemChecked(object sender, ItemCheckedEventArgs e)
		{
			if (!suspended && itemCheckedEventHandler != null)
			{
				// Passes the row's index and its new checked state.
				itemCheckedEventHandler.Invoke(this, new EventArgs<int, bool>(e.Item.Index, e.Item.Checked));
			}
		}

		private void OnItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
		{
			if (!suspended && selectionChangedHandler != null)
			{
				selectionChangedHandler.Invoke(this, System.EventArgs.Empty);
			}
		}
	}
}
