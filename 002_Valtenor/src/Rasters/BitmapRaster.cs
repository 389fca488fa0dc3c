using Valtenor.Geometry;
using Valtenor.Imaging;

namespace Valtenor.Rasters
{
	/// <summary>
	/// A bitmap raster over any <see cref="IBitmap"/>; it owns the bitmap.
	/// </summary>
	public class BitmapRaster : BitmapRasterBase
	{
		public BitmapRaster(IBitmap nativeBitmap, int srid, IPointD2 origin, double cellWidth, double cellHeight)
			: base(nativeBitmap, srid, origin, cellWidth, cellHeight)
		{
		}

		public BitmapRaster(IBitmap nativeBitmap, BitmapGeorefData georef)
			: base(nativeBitmap, georef.Srid, georef.Origin, georef.CellWidth, georef.CellHeight)
		{
		}

		/// <summary>
		/// The copy holds its own copy of the bitmap and the same georeferencing and file name.
		/// </summary>
		public override IBitmapRaster Clone()
		{
			return new BitmapRaster(NativeBitmap.Clone(), Srid, Origin, CellWidth, CellHeight)
			{
				FileName = FileName
			};
		}
	}
}
