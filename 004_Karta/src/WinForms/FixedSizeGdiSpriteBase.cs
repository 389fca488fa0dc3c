using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;
using log4net;

namespace Karta.WinForms
{
	/// <summary>
	/// Provides an abstract base for Gdi sprites that do not change size.
	/// </summary>
	public abstract class FixedSizeGdiSpriteBase : IGdiSprite
	{
		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		
		private Bitmap bitmap;

		private bool cleared;
		private readonly Control control;
		private bool disposed = false;
		private Point location;
		private Size size;

		/// <summary>
		/// Renders the graphics of the sprite onto the given graphics object.
		/// </summary>
		/// <param name="graphics">The graphics to render onto.</param>
		protected abstract void RenderSprite(Graphics graphics);

		/// <summary>
		/// Provides a hook for derived classes to add their own disposal code
		/// after this Gdi sprite has been disposed.
		/// </summary>
		protected abstract void DisposeOfManagedResources();

		/// <summary>
		/// Gets a value indicating whether the sprite is currently visible or not.
		/// </summary>
		public bool IsPlaced
		{
			get
			{
				// The bitmap stays null until the first SaveBitmap. A sprite that never saved a
				// background therefore never counts as placed, and Clear does nothing for it.
				return this.bitmap != null && !this.cleared;
			}
		}

		/// <summary>
		/// Renders the sprite onto the screen.
		/// </summary>
		/// <param name="graphics">A graphics object that represents the screen.</param>
		public void Place(Graphics graphics)
		{
			log.DebugFormat("Place (x={0}, y={1})", this.location.X, this.location.Y);
			// The background is saved before rendering so that Clear can restore it.
			this.SaveBitmap();
			graphics.Flush(FlushIntention.Flush);
			this.RenderSprite(graphics);
			cleared = false;
		}

		/// <summary>
		/// Clears the sprite off the display, using the specified graphics object.
		/// </summary>
		/// <param name="graphics">A graphics object to use for graphical operations.</param>
		public void Clear(Graphics graphics)
		{
			if (this.IsPlaced)
			{
				log.DebugFormat("Clear (x={0}, y={1})", this.location.X, this.location.Y);
				graphics.SmoothingMode = SmoothingMode.Default;
				// This restores at the current Location, which must be the same location the
				// background was saved from. Move the sprite only while it is cleared.
				graphics.DrawImageUnscaled(this.bitmap, this.location.X, this.location.Y);
				this.cleared = true;
			}
		}

		/// <summary>
		/// Notifies this FixedSizeGdiSpriteBase that its currently drawn image is no longer valid
		/// and needs drawing again.
		/// </summary>
		public void Invalidate()
		{
			log.DebugFormat("Invalidate (x={0}, y={1})", this.location.X, this.location.Y);
			// The saved bitmap is kept for reuse, but Clear will not paint it again until the next
			// Place.
			this.cleared = true;
		}

		#region IDisposable Members

		/// <summary>
		/// Releases any unmanaged and managed resources used by
		/// this Gdi sprite.
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion

		#region Protected methods

		/// <summary>
		/// Initialises a new instance of FixedSizeGdiSpriteBase.
		/// </summary>
		/// <param name="control">
		/// The control on which to use as a surface for rendering operations.
		/// </param>
		/// <param name="spriteSize">
		/// The size of the sprite.
		/// </param>
		protected FixedSizeGdiSpriteBase(Control control, Size spriteSize)
		{
			this.control = control;
			this.size = spriteSize;
			// The sprite starts cleared so that IsPlaced is false before the first Place.
			this.cleared = true;
		}
		
		/// <summary>
		/// Gets or sets the location coordinates of the sprite.  These are normal
		/// client coordinates and not screen coordinates.
		/// </summary>
		protected Point Location
		{
			get
			{
				return location;
			}
			set
			{
				location = value;
			}
		}

		/// <summary>
		/// Gets the rendered size of the sprite.
		/// </summary>
		protected Size Size
		{
			get
			{
				return size;
			}
		}

		/// <summary>
		/// Gets the Control that this IGdiSprite will be rendered on.
		/// </summary>
		protected Control Control
		{
			get
			{
				return control;
			}
		}

		#endregion

		#region IDisposable as a base class

		/// <summary>
		/// Releases any managed and unmanaged resources used by the Gdi sprite.
		/// </summary>
		/// <param name="disposing">
		/// True if all resources are to be released, false if only unmanaged resources.
		/// </param>
		protected virtual void Dispose(bool disposing)
		{
			if (!this.disposed)
			{
				if (disposing)
				{
					// The base bitmap is released before the derived hook runs. The disposed flag
					// makes repeat calls do nothing.
					this.DisposeOfBitmap();
					this.DisposeOfManagedResources();
				}
				this.disposed = true;
			}
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Saves the region underneath the sprite to an internal bitmap.
		/// </summary>
		private void SaveBitmap()
		{
			// A location partly off the control is saved as well; Clear paints it back at the
			// same place, where the control clips what lies outside it.
			if (log.IsDebugEnabled)
			{
				log.Debug("SaveBitmap");
			}
			Point point =
				this.control.PointToScreen(this.location);
			// The size never changes, so one bitmap is allocated on first use and overwritten by
			// each later save.
			if (this.bitmap == null)
			{
				this.bitmap = new Bitmap(this.size.Width, this.size.Height);
			}
			using (Graphics g = Graphics.FromImage(this.bitmap))
			{
				g.CopyFromScreen(
					point.X, point.Y,			// Area location source.
					0, 0,						// Bitmap location destination.
					this.size,					// Area to capture size.
					CopyPixelOperation.SourceCopy);
			}
		}

		/// <summary>
		/// Disposes of the bitmap used to save off underneath image.
		/// </summary>
		private void DisposeOfBitmap()
		{
			if (this.bitmap != null)
			{
				this.bitmap.Dispose();
				this.bitmap = null;
			}
		}

		#endregion
	}
}
