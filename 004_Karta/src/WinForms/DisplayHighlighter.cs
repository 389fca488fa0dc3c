/*
 * Draws transient selection and highlight shapes over a WinForms control and later restores the
 * pixels beneath them. Callers register handles and lines first, then call the Update methods to
 * put them on screen, opening a fresh Graphics from the control each time. The Clear methods paint
 * the saved background back and dispose the shapes. The Invalidate methods drop the shapes without
 * repainting, for when the screen under them has already changed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using Karta.MapControlling;

namespace Karta.WinForms
{
	/// <summary>
	/// This class renders highlighting shapes transparently onto the display for the user.
	/// </summary>
	public class DisplayHighlighter : IDisplayHighlighter
	{
		private bool disposed = false;
		private readonly Control control;

		private BoxHighlightSprite boxHighlightSprite;
		private ReversibleFrame reversibleFrame = new ReversibleFrame();

		/// <summary>
		/// Each handle and line keeps its own copy of the pixels it covers, so these lists own
		/// those objects until a Clear or Invalidate disposes them.
		/// </summary>
		private List<SelectionHandleSprite> selectionHandles = new List<SelectionHandleSprite>();
		private List<GdiReversibleLine> selectionLines = new List<GdiReversibleLine>();
		
		/// <summary>
		/// Initialises a new instance of DisplayHighlighter.
		/// </summary>
		/// <param name="control">
		/// A System.Windows.Forms.Control object that this DisplayHighlighter object will use
		/// as a GUI control on which to render its graphics.
		/// </param>
		public DisplayHighlighter(Control control)
		{
			this.control = control;
			this.boxHighlightSprite = new BoxHighlightSprite(control);
		}

		#region IDisplayHighlighter Members

		public void ClearPreviousHighlightRectangle()
		{
			using (Graphics graphics = control.CreateGraphics())
			{
				boxHighlightSprite.Clear(graphics);
			}
		}

		public void ClearSelectionHandles()
		{
			using (Graphics graphics = control.CreateGraphics())
			{
				// Works from the newest handle back to the oldest: a later handle may have saved
				// pixels that include an earlier one, so restoring in reverse leaves the original
				// background.
				for (int i = 0; i < selectionHandles.Count; i++)
				{
					SelectionHandleSprite handle = selectionHandles[selectionHandles.Count - i - 1];
					handle.Clear(graphics);
					handle.Dispose();
				}
			}
			this.selectionHandles.Clear();
		}

		public void ClearSelectionLines()
		{
			using (Graphics graphics = control.CreateGraphics())
			{
				graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
				// Restored newest first for the same reason as the handles: overlapping lines each
				// saved whatever was visible when they were placed.
				for (int i = 0; i < selectionLines.Count; i++)
				{
					GdiReversibleLine line = this.selectionLines[selectionLines.Count - i - 1];
					line.Clear(graphics);
					line.Dispose();
				}
			}
			this.selectionLines.Clear();
		}

		public void ClearSelectionRectangle()
		{
			reversibleFrame.Clear();
		}

		public void DrawSelectionRectangle(int x1, int y1, int x2, int y2)
		{
			Point p1 = control.PointToScreen(new Point(x1, y1));
			Point p2 = control.PointToScreen(new Point(x2, y2));
			// Corners may come in any order; e.g. screen points (110,40) and (104,25) give a
			// rectangle at (104,25), 6 wide and 15 high.
			Rectangle rectangle = new Rectangle(
				Math.Min(p1.X, p2.X),
				Math.Min(p1.Y, p2.Y),
				Math.Abs(p2.X - p1.X),
				Math.Abs(p2.Y - p1.Y));
			reversibleFrame.Draw(rectangle, Color.Black, FrameStyle.Dashed);
		}

		public void DrawHighlightRectangle(int x, int y, int width, int height)
		{
			boxHighlightSprite.SetPosition(x, y, width, height, 5);

			using (Graphics graphics = control.CreateGraphics())
			{
				boxHighlightSprite.Place(graphics);
			}
		}

		public void InvalidateAllHighlighting()
		{
			reversibleFrame.Invalidate();
			boxHighlightSprite.Invalidate();
			// Handles and lines are disposed and forgotten without repainting their saved pixels,
			// unlike the Clear methods.
			this.InvalidateSelectionHandles();
			foreach (GdiReversibleLine line in this.selectionLines)
			{
				line.Dispose();
			}
			this.selectionLines.Clear();
		}

		public void InvalidateSelectionHandles()
		{
			foreach (SelectionHandleSprite handle in this.selectionHandles)
			{
				handle.Dispose();
			}
			this.selectionHandles.Clear();
		}

		public void RegisterSelectionHandle(int x, int y, int size)
		{
			SelectionHandleSprite handle = new SelectionHandleSprite(control);
			handle.SetPosition(x, y);
			this.selectionHandles.Add(handle);
		}

		public void RegisterSelectionLine(int x1, int y1, int x2, int y2)
		{
			// A vertical line whose x lies outside the client area is dropped; e.g. with a client
			// area 100 wide, x = 100 is rejected. Lines that are kept are clipped to the client
			// area by GdiReversibleLine.
			if (x1 == x2 &&
				(x1 < control.ClientRectangle.Left ||
				x2 >= control.ClientRectangle.Right))
			{
					return;
			}
			if (y1 == y2 &&
				(y1 < control.ClientRectangle.Top ||
				y2 >= control.ClientRectangle.Bottom))
			{
					return;
			}
			GdiReversibleLine line = new GdiReversibleLine(control,
				x1, y1, x2, y2);
			this.selectionLines.Add(line);
		}

		public void UpdateSelectionHandles()
		{
			using (Graphics graphics = control.CreateGraphics())
			{
				this.UpdateSelectionHandles(graphics);
			}
		}

		/// <summary>
		/// Redraws all selection handles, using the specified graphics object.
		/// </summary>
		/// <param name="graphics">The graphics object to draw handles with.</param>
		public void UpdateSelectionHandles(Graphics graphics)
		{
			graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
			foreach (SelectionHandleSprite handle in this.selectionHandles)
			{
				// Only unplaced handles are drawn, because placing saves the screen first; saving
				// over a visible handle would capture the handle itself, and a later Clear would
				// paint it back.
				if (!handle.IsPlaced)
				{
					handle.Place(graphics);
				}
			}
		}

		public void UpdateSelectionLines()
		{
			using (Graphics graphics = control.CreateGraphics())
			{
				graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
				foreach (GdiReversibleLine line in this.selectionLines)
				{
					line.Place(graphics);
				}
			}
		}

		#endregion

		#region Disposal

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
					if (this.boxHighlightSprite != null)
					{
						this.boxHighlightSprite.Dispose();
					}
				}
				this.disposed = true;
			}
		}

		#endregion
	}
}
