namespace Valtenor.Rasters
{
	/// <summary>
	/// Reads and writes bitmap files.
	/// </summary>
	public interface IBitmapFileManager : IBitmapFileLoader, IBitmapFileSaver
	{
	}
}
