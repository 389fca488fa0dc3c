/*
 * Holds the bitmap file loader used for painting; the parameterless constructor leaves it null
 * until the BitmapFileLoader property sets one.
 */
using Valtenor.Rasters;
using Karta.Painting.Gdi;

namespace Karta.Painting
{
	public class BitmapManager : IBitmapManager
	{
		private IBitmapFileLoader bitmapFileLoader;

		public BitmapManager()
		{
		}

		public BitmapManager(GdiBitmapFileManager gdiBitmapFileLoader)
		{
			this.bitmapFileLoader = gdiBitmapFileLoader;
		}

		public IBitmapFileLoader BitmapFileLoader
		{
			get { return bitmapFileLoader; }
			set { bitmapFileLoader = value; }
		}
	}
}
