/*
 * Owner-drawn, scrollable checklist that shows each item on one line as a checkbox image followed
 * by its text. Items that can be deleted get a delete image button in a column to the right of the
 * widest text. Painting runs in two passes that share state: PaintItems draws checkboxes and text
 * and records the right edge of the text column, then PaintDeleteButtons places the delete buttons
 * from that edge. PaintDeleteButtons also registers the buttons with a ButtonsTracker for hover
 * highlighting and sets the scroll extent. The checkbox images and the delete image are
 * dereferenced while painting, so SetCheckBoxesImages and DeleteButtonImageId must be set before
 * the first paint.
 */
namespace Deska.Controls
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.Drawing;
	using System.Windows.Forms;

	using Deska.Texo;
	using Deska.Texo.WinForms;

	using Padding = Deska.Texo.Padding;

	public class Checklist: ScrollableControl, IChecklist
	{
		private readonly WinFormsTexoFactory texoFactory;
		private ButtonsTracker buttonsTracker;
		private List<ChecklistItem> items = new List<ChecklistItem>();
		private Image checkedImage;
		private Image deleteButtonImage;
		private string deleteButtonImageId;
		/// <summary>
		/// True between MouseEnter and MouseLeave; mouse moves outside that window are not passed
		/// to the buttons tracker.
		/// </summary>
		private bool isMouseInside;
		/// <summary>
		/// maxX and maxY hold the scroll extent computed in the last paint, in unscrolled
		/// coordinates.
		/// </summary>
		private int maxX;
		private int maxY;
		/// <summary>
		/// Right edge of the widest text drawn in the last PaintItems pass, in scrolled client
		/// coordinates; PaintDeleteButtons reads it, so the two passes must run in that order.
		/// </summary>
		private int textColumnRight;
		private Image uncheckedImage;

		public Checklist(WinFormsTexoFactory texoFactory)
		{
			this.texoFactory = texoFactory;
			// Double buffering with all painting done in WM_PAINT avoids flicker; ResizeRedraw
			// repaints on resize so the sunken border follows the new client size.
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			SetStyle(ControlStyles.ResizeRedraw, true);

			buttonsTracker = new ButtonsTracker(this);

			// The scroll range is not fixed here; PaintDeleteButtons sets it through
			// AutoScrollMinSize on every paint.
			AutoScroll = true;
		}

		public object NativeControl { get { return this; } }

		[SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
		public int BackgroundColor
		{
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		public bool IsFluid
		{
			get { return true; }
			set { throw new InvalidOperationException(); }
		}

		public bool IsVisible
		{
			get { return Visible; }
			set { Visible = value; }
		}

		/// <summary>
		/// Converts between the Texo Padding type and the WinForms Margin field by field, building
		/// a new value on every get.
		/// </summary>
		public Padding ElementMargin
		{
			get { return new Padding(Margin.Left, Margin.Top, Margin.Right, Margin.Bottom); }
			set { Margin = new System.Windows.Forms.Padding(value.Left, value.Top, value.Right, value.Bottom); }
		}

		public Padding ElementPadding
		{
			get { return new Padding(Padding.Left, Padding.Top, Padding.Right, Padding.Bottom); }
			set { Padding = new System.Windows.Forms.Padding(value.Left, value.Top, value.Right, value.Bottom); }
		}

		public void SetFont(string fontFamilyName, float fontSize, bool bold)
		{
			Font = new Font(fontFamilyName, fontSize, bold ? FontStyle.Bold : FontStyle.Regular);
		}

		public Control Control { get { return this; } }

		public string DeleteButtonImageId
		{
			get
			{
				return deleteButtonImageId;
			}

			set
			{
				deleteButtonImageId = value;
				// The image is loaded as soon as the id is assigned; painting uses the loaded
				// image, not the id.
				deleteButtonImage = (Image)texoFactory.GetImageResource(deleteButtonImageId, true);
			}
		}

		/// <summary>
		/// The displayed text is item.ToString() captured now, so later changes to the object do
		/// not show. The object itself is kept as the item's Tag. A null item throws, and the
		/// control is not repainted.
		/// </summary>
		public void AddItem(object item, bool isChecked, bool canBeDeleted)
		{
			var checklistItem = new ChecklistItem(item.ToString());
			checklistItem.Tag = item;
			checklistItem.IsChecked = isChecked;
			checklistItem.CanBeDeleted = canBeDeleted;
			items.Add(checklistItem);
		}

		public void SetCheckBoxesImages(string uncheckedImageId, string checkedImageId)
		{
			uncheckedImage = (Image)texoFactory.GetImageResource(uncheckedImageId, true);
			checkedImage = (Image)texoFactory.GetImageResource(checkedImageId, true);
		}

		/// <summary>
		/// Margin also serves as the inner inset: PaintItems and PaintDeleteButtons start their
		/// layout at Margin.Left and Margin.Top.
		/// </summary>
		protected override System.Windows.Forms.Padding DefaultMargin { get { return new System.Windows.Forms.Padding(6, 6, 6, 6); } }

		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);
			isMouseInside = true;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			if (!isMouseInside)
			{
				return;
			}

			buttonsTracker.HandleMouseMovement(e.Location);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			isMouseInside = false;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			// Order matters: border first, then items, then delete buttons, which depend on the
			// text column width found while painting items.
			ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, Border3DStyle.Sunken);

			PaintItems(e);
			PaintDeleteButtons(e);
		}

		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
			base.OnPaintBackground(pevent);
			pevent.Graphics.Clear(BackColor);
		}

		private int LineHeight { get { return Font.Height; } }

		private void PaintItems(PaintEventArgs e)
		{
			// Starts at the scrolled left edge so it only grows as wider lines are measured; after
			// the loop it holds the right edge of the widest line.
			textColumnRight = AutoScrollPosition.X;

			using (var brush = new SolidBrush(ForeColor))
			{
				var y = Margin.Top + AutoScrollPosition.Y;

				foreach (var item in items)
				{
					var x = Margin.Left + AutoScrollPosition.X;

					var checkBoxImage = item.IsChecked ? checkedImage : uncheckedImage;
					// Centres the checkbox vertically on the line using integer division. For
					// example, a line height of 15 and an image height of 13 give y + 7 - 6 = y +
					// 1.
					var checkBoxImageY = y + (LineHeight / 2) - (checkBoxImage.Height / 2);
					e.Graphics.DrawImageUnscaled(checkBoxImage, x, checkBoxImageY);
					x += checkBoxImage.Width;
					// A 5-pixel gap separates the checkbox from the text.
					x += 5;

					var textSize = e.Graphics.MeasureString(item.Text, Font);
					if (x + textSize.Width > textColumnRight)
					{
						// The measured float width is truncated when stored as the column edge.
						textColumnRight = (int)(x + textSize.Width);
					}

					e.Graphics.DrawString(item.Text, Font, brush, x, y);
					y += LineHeight;
				}
			}
		}

		private void PaintDeleteButtons(PaintEventArgs e)
		{
			// Registrations are rebuilt on each paint so their rectangles match the current scroll
			// position.
			buttonsTracker.Clear();

			var y = Margin.Top + AutoScrollPosition.Y;
			// All delete buttons share one x, 5 pixels right of the widest text, so they form a
			// column.
			var x = textColumnRight + 5;
			foreach (var item in items)
			{
				if (item.CanBeDeleted)
				{
					var imageY = y + (LineHeight / 2) - (deleteButtonImage.Height / 2);
					var imgRect = new Rectangle(x, imageY, deleteButtonImage.Width, deleteButtonImage.Height);
					// The hit rectangle is the image grown by 2 pixels on each side. For example,
					// a 16x16 image at (100,20) gives a 20x20 button at (98,18).
					var buttonRect = new Rectangle(imgRect.X - 2, imgRect.Y - 2, imgRect.Width + 4, imgRect.Height + 4);
					ButtonsTracker.DrawImageButton(e.Graphics, buttonRect, deleteButtonImage, imgRect, false);
					buttonsTracker.RegisterButton(buttonRect, imgRect, deleteButtonImage);
				}

				y += LineHeight;
			}

			// The extent is the right edge of the delete column and the bottom of the last line.
			// Subtracting AutoScrollPosition, which is zero or negative, converts both back to
			// unscrolled coordinates. The delete image width counts even when no item is
			// deletable.
			maxX = x + deleteButtonImage.Width - AutoScrollPosition.X;
			maxY = y - AutoScrollPosition.Y;
			AutoScrollMinSize = new Size(maxX, maxY);
		}
	}
}
