using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Karta.Painting.Gdi
{
	/// <summary>
	/// An icon image loaded by GDI+, kept together with its source stream (GDI+ reads from it for
	/// the image's lifetime) and the raw bytes it was decoded from.
	/// </summary>
	public class GdiImageIcon : IGdiImageIcon
	{
		private readonly string iconLocation;
		private readonly Image iconImage;
		private readonly Stream imageStream;
		private readonly byte[] imageData;
		private readonly bool sharedThroughCache;
		private bool disposed;

		/// <summary>
		/// With sharedThroughCache the icon lives in the memory cache and is handed out again on
		/// every fetch for its location, so disposing one use of it leaves the image and stream
		/// alive; otherwise Dispose releases them.
		/// </summary>
		public GdiImageIcon(string iconLocation, Image iconImage, Stream imageStream, byte[] imageData, bool sharedThroughCache)
		{
			this.iconLocation = iconLocation;
			this.iconImage = iconImage;
			this.imageStream = imageStream;
			this.imageData = imageData;
			this.sharedThroughCache = sharedThroughCache;
		}

		public string IconLocation
		{
			get { return iconLocation; }
		}

		public Image IconImage
		{
			get { return iconImage; }
		}

		public byte[] ImageData
		{
			get { return imageData; }
		}

		/// <summary>
		/// When the image already is in the asked format, the original bytes are returned as they
		/// are; otherwise the image is encoded anew.
		/// </summary>
		public byte[] Convert(ImageFormat toFormat)
		{
			if (imageData != null && iconImage.RawFormat.Guid == toFormat.Guid)
			{
				return imageData;
			}

			using (MemoryStream stream = new MemoryStream())
			{
				iconImage.Save(stream, toFormat);
				return stream.ToArray();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!disposed && !sharedThroughCache)
			{
				if (disposing)
				{
					if (iconImage != null)
					{
						iconImage.Dispose();
					}
					if (imageStream != null)
					{
						imageStream.Dispose();
					}
				}
				disposed = true;
			}
		}
	}
}
