/*
 * Declares a single operation that reads a raster from a named file.
 */
namespace Valtenor.Rasters
{
	public interface IRasterFileReader
	{
		IRaster ReadFromFile(string fileName);
	}
}
