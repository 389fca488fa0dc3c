using System;
using System.Drawing;
using System.Windows.Forms;

namespace Karta.WinForms
{
	/// <summary>
	/// This class represents a single graphical line that can be placed or removed at will,
	/// but only if it is horizontal or vertical.  Only used for selection area display.
	/// </summary>
	public class GdiReversibleLine : IGdiSprite
	{
		private readonly Control control;		// Used for accessing client rectangle.
		private bool disposed = false;

		private int x1;							// The X coordinate of the start of the line on the display.
		private int y1;							// The Y coordinate of the start of the line on the display.
		private int x2;							// The X coordinate of the end of the line on the display.
		private int y2;							// The Y coordinate of the end of the line on the display.

		bool isHorizontalLine;
		private bool isPlaced;
		private Pen linePen;

		private Bitmap bitmapContent;			// Used to hold temporarily displaced underneath image.
		private Graphics bitmapGraphics;		// A Graphics object attached to bitmapContent

		/// <summary>
		/// Initialise this GdiReversibleLine onto its associated GrapchicsView.
		/// </summary>
		/// <param name="control">
		/// The control on which we intend to operate.
		/// </param>
		public GdiReversibleLine(Control control, int x1, int y1, int x2, int y2)
		{
			this.control = control;
			this.linePen = new Pen(Color.Black);
			// SetPosition must run first because it sets isHorizontalLine, which chooses the
			// buffer orientation below.
			this.SetPosition(x1, y1, x2, y2);
			if (this.isHorizontalLine)
			{
				// The strip is one pixel thick and 3000 pixels long and is allocated once per
				// line. Place captures only the line's own length into it.
				this.bitmapContent = new Bitmap(3000, 1);
			}
			else
			{
				this.bitmapContent = new Bitmap(1, 3000);
			}
			this.bitmapGraphics = Graphics.FromImage(this.bitmapContent);
		}

		/// <summary>
		/// Gets a value indicating whether this IGdiSprite is currently visible or not.
		/// </summary>
		public bool IsPlaced
		{
			get
			{
				return this.isPlaced;
			}
		}

		/// <summary>
		/// Places this GdiReversibleLine, showing it on the screen.
		/// This will first save the underneath image for later restoration.
		/// </summary>
		/// <param name="graphics">A valid graphics instance to aid in drawing.</param>
		public void Place(Graphics graphics)
		{
			// CopyFromScreen needs screen coordinates, while DrawLine and the restore in Clear use
			// client coordinates.
			System.Drawing.Point point = this.control.PointToScreen(new Point(x1, y1));
			if (this.isHorizontalLine)
			{
				// The pixels under the line are saved before drawing so Clear can put them back.
				// Ends are inclusive, so a line from x=10 to x=20 captures 11 pixels.
				bitmapGraphics.CopyFromScreen(
					point.X, point.Y,			// Area location source.
					0, 0,						// Bitmap location destination.
					new Size(x2 - x1 + 1, 1),	// Area to capture size.
					CopyPixelOperation.SourceCopy);
			}
			else
			{
				bitmapGraphics.CopyFromScreen(
					point.X, point.Y,			// Area location source.
					0, 0,						// Bitmap location destination.
					new Size(1, y2 - y1 + 1),	// Area to capture size.
					CopyPixelOperation.SourceCopy);
			}
			
			if (this.isHorizontalLine)
			{
				graphics.DrawLine(this.linePen, this.x1, this.y1,
					this.x2, this.y1);
			}
			else
			{
				graphics.DrawLine(this.linePen, this.x1, this.y1,
					this.x1, this.y2);
			}
			this.isPlaced = true;
		}

		/// <summary>
		/// Clears this rectangle area on the current screen with underneath display content.
		/// </summary>
		/// <param name="graphics">A valid graphics instance to aid in drawing.</param>
		public void Clear(Graphics graphics)
		{
			// The strip is restored only while the line is placed, so a second Clear, or one after
			// Invalidate, does not paint a stale strip.
			if (this.isPlaced)
			{
				if (this.isHorizontalLine)
				{
					graphics.DrawImageUnscaledAndClipped(this.bitmapContent, 
						new Rectangle(this.x1, this.y1,
						this.x2 - this.x1 + 1, 1));
				}
				else
				{
					graphics.DrawImageUnscaledAndClipped(this.bitmapContent,
						new Rectangle(this.x1, this.y1,
						1, this.y2 - this.y1 + 1));
				}
				this.isPlaced = false;
			}
		}

		/// <summary>
		/// Notifies this GdiReversibleLine that its currently drawn image is no longer valid
		/// and needs drawing again.
		/// </summary>
		public void Invalidate()
		{
			// Only the flag changes. The saved strip is kept, but Clear will no longer paint it.
			this.isPlaced = false;
		}

		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!this.disposed)
			{
				if (disposing)
				{
					// The Graphics was made from bitmapContent, so it is released before the
					// bitmap.
					if (this.bitmapGraphics != null)
					{
						this.bitmapGraphics.Dispose();
					}
					if (this.bitmapContent != null)
					{
						this.bitmapContent.Dispose();
					}
					if (this.linePen != null)
					{
						this.linePen.Dispose();
					}
				}
				this.disposed = true;
			}
		}

		#endregion

		#region Private methods

		private void SetPosition(int x1, int y1, int x2, int y2)
		{
			// Diagonal lines throw NotSupportedException. A single point passes this check and
			// counts as horizontal.
			if (x1 != x2 && y1 != y2)
			{
				throw new NotSupportedException(
					"Only axis parallel lines are currently supported.");
			}
			// The endpoints are ordered so that x1 <= x2 and y1 <= y2, which keeps the capture and
			// restore sizes positive.
			if (x1 <= x2)
			{
				this.x1 = x1;
				this.x2 = x2;
			}
			else
			{
				this.x2 = x1;
				this.x1 = x2;
			}
			if (y1 <= y2)
			{
				this.y1 = y1;
				this.y2 = y2;
			}
			else
			{
				this.y2 = y1;
				this.y1 = y2;
			}
			this.isHorizontalLine = (y1 == y2);
			// Don't forget to check that we're actually inside the client rectangle!
			this.x1 = Math.Max(this.control.ClientRectangle.Left, this.x1);
			this.x2 = Math.Min(this.control.ClientRectangle.Right, this.x2);
			this.y1 = Math.Max(this.control.ClientRectangle.Top, this.y1);
			this.y2 = Math.Min(this.control.ClientRectangle.Bottom, this.y2);
		}

		#endregion
	}
}
