using Valtenor.Imaging;

namespace Valtenor.Rasters
{
	/// <summary>
	/// A georeferenced bitmap whose cells are packed ARGB pixel values.
	/// </summary>
	public interface IBitmapRaster : IRaster
	{
		/// <summary>
		/// The file the bitmap was read from or saved to, if any.
		/// </summary>
		string FileName { get; set; }
		IBitmap NativeBitmap { get; }

		IBitmapRaster Clone();
	}
}
