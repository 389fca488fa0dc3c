namespace Valtenor.Rasters
{
	/// <summary>
	/// Reads a bitmap together with its georeferencing into an <see cref="IBitmapRaster"/>.
	/// </summary>
	public interface IBitmapRasterFileLoader : IRasterFileReader
	{
		IBitmapRaster ReadFromFile(string fileName, BitmapGeorefData georef);
	}
}
