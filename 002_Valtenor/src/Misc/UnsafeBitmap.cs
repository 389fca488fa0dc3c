using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Valtenor.Imaging;

namespace Valtenor.Misc
{
	/// <summary>
	/// Fast pixel access to a GDI bitmap: LockBitmap copies the pixels out as 32-bit ARGB,
	/// GetPixelData and SetPixel work on that copy, and UnlockBitmap writes it back. Different rows
	/// may be read and written from several threads while locked.
	/// </summary>
	public class UnsafeBitmap
	{
		private readonly Bitmap bitmap;
		private int[] pixels;
		private int width;

		public UnsafeBitmap(Bitmap bitmap)
		{
			this.bitmap = bitmap;
		}

		/// <summary>
		/// Creates a new transparent 32-bit ARGB bitmap.
		/// </summary>
		public UnsafeBitmap(int width, int height)
		{
			this.bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
		}

		public Bitmap Bitmap
		{
			get { return bitmap; }
		}

		public int Width
		{
			get { return bitmap.Width; }
		}

		public int Height
		{
			get { return bitmap.Height; }
		}

		public void LockBitmap()
		{
			width = bitmap.Width;
			int height = bitmap.Height;
			pixels = new int[width * height];
			BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			try
			{
				for (int y = 0; y < height; y++)
				{
					Marshal.Copy(data.Scan0 + y * data.Stride, pixels, y * width, width);
				}
			}
			finally
			{
				bitmap.UnlockBits(data);
			}
		}

		public void UnlockBitmap()
		{
			int height = bitmap.Height;
			BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			try
			{
				for (int y = 0; y < height; y++)
				{
					Marshal.Copy(pixels, y * width, data.Scan0 + y * data.Stride, width);
				}
			}
			finally
			{
				bitmap.UnlockBits(data);
			}
			pixels = null;
		}

		/// <summary>
		/// Only while locked.
		/// </summary>
		public PixelData GetPixelData(int x, int y)
		{
			return new PixelData(pixels[y * width + x]);
		}

		public void SetPixel(int x, int y, Color color)
		{
			pixels[y * width + x] = color.ToArgb();
		}

		public void SetPixel(int x, int y, PixelData pixel)
		{
			pixels[y * width + x] = pixel.ToInt32();
		}
	}
}
