using System;
using System.Drawing;
using System.Reflection;
using log4net;

namespace Karta.Painting.Gdi
{
	/// <summary>
	/// Contains an indidividual painter buffer for the GDI+ painter.
	/// </summary>
	public class GdiPainterBuffer : IDisposable
	{
		/// <summary>
		/// Set by the first Dispose; later calls do nothing.
		/// </summary>
		private bool disposed = false;

		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		private Bitmap bitmap;
		private Graphics graphics;
		private readonly string bufferName;

		public GdiPainterBuffer(string bufferName, int width, int height)
		{
			this.bufferName = bufferName;
			this.bitmap = new Bitmap(width, height);
			this.graphics = Graphics.FromImage(this.bitmap);
		}

		/// <summary>
		/// Gets and sets the bitmap associated with this buffer.
		/// </summary>
		public Bitmap Bitmap
		{
			get
			{
				return this.bitmap;
			}

			set
			{
				// The buffer owns whatever bitmap it holds. The previous bitmap and its Graphics
				// are disposed here, so callers must not keep using them.
				this.DisposeOfGfxResources();

				this.bitmap = value;
				this.graphics = Graphics.FromImage(this.bitmap);
			}
		}

		/// <summary>
		/// Gets the graphics associated with this buffer.
		/// </summary>
		public Graphics Graphics
		{
			get
			{
				return this.graphics;
			}
		}

		/// <summary>
		/// Prepares the painter buffer for re-painting into.
		/// </summary>
		public void Reinitialize()
		{
			if (log.IsDebugEnabled)
			{
				log.DebugFormat("Reinitializing buffer {0}", this.bufferName);
			}

			// Every pixel becomes fully transparent, which wipes the previous redraw. The size
			// stays the same.
			this.graphics.Clear(Color.Transparent);
		}

		/// <summary>
		/// Disposes of this object.
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Dispose method.
		/// </summary>
		/// <param name="disposing">True if called from Dispose()</param>
		protected virtual void Dispose(bool disposing)
		{
			if (!this.disposed)
			{
				if (disposing)
				{
					this.DisposeOfGfxResources();
				}

				disposed = true;
			}
		}

		/// <summary>
		/// Nulling the fields makes a repeat call a no-op. The Bitmap setter relies on this after
		/// disposal.
		/// </summary>
		private void DisposeOfGfxResources()
		{
			if (this.graphics != null)
			{
				this.graphics.Dispose();
				this.graphics = null;
			}

			if (this.bitmap != null)
			{
				this.bitmap.Dispose();
				this.bitmap = null;
			}
		}
	}
}
