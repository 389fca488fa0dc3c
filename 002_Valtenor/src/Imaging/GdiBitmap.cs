using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;

namespace Valtenor.Imaging
{
	/// <summary>
	/// <see cref="IBitmap"/> over a System.Drawing bitmap, which it owns and disposes. Pixels are
	/// packed ARGB ints.
	/// </summary>
	public class GdiBitmap : IBitmap
	{
		private readonly Bitmap bitmap;
		private bool disposed;

		public GdiBitmap(Bitmap bitmap)
		{
			this.bitmap = bitmap;
		}

		public Bitmap Bitmap
		{
			get { return bitmap; }
		}

		public int Height
		{
			get { return bitmap.Height; }
		}

		public int Width
		{
			get { return bitmap.Width; }
		}

		/// <summary>
		/// The copy holds its own GDI bitmap.
		/// </summary>
		public IBitmap Clone()
		{
			return new GdiBitmap((Bitmap)bitmap.Clone());
		}

		public int GetPixel(int x, int y)
		{
			return bitmap.GetPixel(x, y).ToArgb();
		}

		public PixelData GetPixelData(int x, int y)
		{
			return new PixelData(GetPixel(x, y));
		}

		public void SetPixel(int x, int y, int value)
		{
			bitmap.SetPixel(x, y, Color.FromArgb(value));
		}

		public void SetPixel(int x, int y, PixelData pixel)
		{
			bitmap.SetPixel(x, y, pixel.ToGdiColor());
		}

		/// <summary>
		/// Encodes the bitmap into the stream in the named format ("PNG", "JPEG"/"JPG", "GIF", "BMP",
		/// "TIFF"/"TIF"; case does not matter).
		/// </summary>
		/// <exception cref="ArgumentException">The format is not known.</exception>
		public void WriteRaw(Stream stream, string bitmapFormat)
		{
			bitmap.Save(stream, ParseImageFormat(bitmapFormat));
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					bitmap.Dispose();
				}
				disposed = true;
			}
		}

		private static ImageFormat ParseImageFormat(string bitmapFormat)
		{
			switch ((bitmapFormat ?? string.Empty).Trim().ToUpperInvariant())
			{
				case "PNG":
					return ImageFormat.Png;
				case "JPEG":
				case "JPG":
					return ImageFormat.Jpeg;
				case "GIF":
					return ImageFormat.Gif;
				case "BMP":
					return ImageFormat.Bmp;
				case "TIFF":
				case "TIF":
					return ImageFormat.Tiff;
			}
			throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Unsupported bitmap format '{0}'.", bitmapFormat), "bitmapFormat");
		}
	}
}
