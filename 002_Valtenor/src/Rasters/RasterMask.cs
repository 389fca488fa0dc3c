/*
 * Keeps a width-by-height grid of mask flags in one row-major array, all unmasked at start, and
 * can render it as a bitmap with masked cells black and the rest transparent.
 */
namespace Valtenor.Rasters
{
	public class RasterMask : IRasterMask
	{
		private readonly int width;
		private readonly int height;
		private bool[] data;

		public RasterMask(int width, int height)
		{
			this.width = width;
			this.height = height;
			data = new bool[width * height];
		}

		public bool IsMasked(int x, int y)
		{
			// Coordinates outside the grid report as masked rather than throwing.
			if (x < 0 || x >= width || y < 0 || y >= height)
				return true;
			// Row-major index: with width 10, cell (3,2) is element 23.
			return data[y * width + x];
		}

		public void SetMask(int x, int y, bool value)
		{
			data[y * width + x] = value;
		}

		public System.Drawing.Bitmap ToBitmap()
		{
			System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(width, height);
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					bool isMasked = IsMasked(x, y);
					bitmap.SetPixel(x, y, isMasked ? System.Drawing.Color.Black : System.Drawing.Color.Transparent);
				}
			}
			return bitmap;
		}
	}
}
