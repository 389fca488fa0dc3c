using System.IO;
using Valtenor.Imaging;

namespace Valtenor.Rasters
{
	/// <summary>
	/// Reads bitmap files into <see cref="IBitmap"/>s.
	/// </summary>
	public interface IBitmapFileLoader
	{
		IBitmap Load(string fileName);
		/// <summary>
		/// Reads a bitmap from the stream and puts it into the raster in place of its current one.
		/// </summary>
		void LoadFromStream(BitmapRasterBase bitmapRaster, Stream stream);
	}
}
