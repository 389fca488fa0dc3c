/*
 * Plain data placing a bitmap in a spatial reference system; the bitmap raster loader fills it
 * from a sidecar file named by appending FileExtension to the bitmap path.
 */
using Valtenor.Geometry;

namespace Valtenor.Rasters
{
	/// <summary>
	/// Bitmap georeferencing information (a POCO).
	/// </summary>
	public class BitmapGeorefData
	{
		public const string FileExtension = ".georef";

		private int srid;
		private IPointD2 origin;
		/// <summary>
		/// Cell sizes default to 1.0, which the saver leaves out of the XML and the loader keeps
		/// when the element is absent.
		/// </summary>
		private double cellWidth = 1.0;
		private double cellHeight = 1.0;

		public int Srid
		{
			get { return srid; }
			set { srid = value; }
		}

		public IPointD2 Origin
		{
			get { return origin; }
			set { origin = value; }
		}

		public double CellWidth
		{
			get { return cellWidth; }
			set { cellWidth = value; }
		}

		public double CellHeight
		{
			get { return cellHeight; }
			set { cellHeight = value; }
		}
	}
}
