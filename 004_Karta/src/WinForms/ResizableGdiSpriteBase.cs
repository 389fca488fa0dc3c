/*
 * Draws a sprite over a control by first copying the screen pixels under its rectangle, then
 * letting a subclass render it. Clear paints that copy back and drops it, so Place must precede
 * Clear. Place throws if a copy is already held or the size is empty. Invalidate drops the copy
 * without restoring anything.
 */
namespace Karta.WinForms {
	using System;
	using System.Drawing;
	using System.Linq;
	using System.Windows.Forms;

	public abstract class ResizableGdiSpriteBase : IGdiSprite, IDisposable {
		/// <summary>
		/// Saved screen pixels under the sprite; whether it is set is what IsPlaced reports.
		/// </summary>
		private Bitmap bitmap;
		private readonly Control control;
		private bool disposed;
		private Point location;
		private Size size;
		/// <summary>
		/// Origin and size of the saved area after clipping to the client rectangle, used by Clear
		/// to paint it back.
		/// </summary>
		private Point bitmapActualMinLocation;
		private Size bitmapActualSize;

		protected abstract void RenderSprite(Graphics graphics);
		protected abstract void DisposeOfManagedResources();

		public bool IsPlaced {
			get {
				return bitmap != null;
			}
		}

		public void Place(Graphics graphics) {
			SaveBitmap();
			RenderSprite(graphics);
		}

		public void Clear(Graphics graphics) {
			if (IsPlaced) {
				graphics.DrawImageUnscaled(bitmap, this.bitmapActualMinLocation.X, this.bitmapActualMinLocation.Y);
				DisposeOfBitmap();
			}
		}

		public void Invalidate() {
			if (bitmap != null) {
				DisposeOfBitmap();
			}
		}

		public void Dispose() {
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected ResizableGdiSpriteBase(Control control) {
			this.control = control;
		}

		protected Point Location {
			get {
				return location;
			}
			set {
				location = value;
			}
		}

		protected Size Size {
			get {
				return size;
			}
			set {
				size = value;
			}
		}

		protected Control Control {
			get {
				return control;
			}
		}

		protected virtual void Dispose(bool disposing) {
			if (!disposed) {
				if (disposing) {
					DisposeOfBitmap();
					DisposeOfManagedResources();
				}
			}
			disposed = true;
		}

		private void SaveBitmap() {
			if (bitmap != null || size.IsEmpty) {
				throw new InvalidOperationException();
			} else {
				// Example: location (-10,5), size 30x20, client 100x100 gives origin (0,5), far
				// corner (20,25), size 20x20.
				this.bitmapActualMinLocation = new Point(Math.Max(0, location.X), Math.Max(0, location.Y));
				Point bitmapMaxLocation = new Point(Math.Min(Control.ClientRectangle.Right, location.X + size.Width), Math.Min(Control.ClientRectangle.Bottom, location.Y + size.Height));
				this.bitmapActualSize = new Size(bitmapMaxLocation.X - this.bitmapActualMinLocation.X, bitmapMaxLocation.Y - this.bitmapActualMinLocation.Y);
				
				// A rectangle fully outside the client area saves nothing, so IsPlaced stays false
				// and Clear does nothing, though RenderSprite still runs.
				if (this.bitmapActualSize.Width <= 0 || this.bitmapActualSize.Height <= 0) {
					return;
				}

				Point screenLocation = this.control.PointToScreen(bitmapActualMinLocation);

				this.bitmap = new Bitmap(this.bitmapActualSize.Width, this.bitmapActualSize.Height);
				using (Graphics screenFront = Graphics.FromImage(this.bitmap)) {
					// Copies from the screen, so anything covering the control is captured too.
					screenFront.CopyFromScreen(screenLocation.X, screenLocation.Y, 0, 0, this.bitmapActualSize, CopyPixelOperation.SourceCopy);
				}
			}
		}

		private void DisposeOfBitmap() {
			if (bitmap != null) {
				bitmap.Dispose();
				bitmap = null;
			}
		}


	}
}
