/*
 * Raster file reader contract that can also read a raster from a stream.
 */
using System.IO;
using Valtenor.Rasters;

namespace Valtenor.Geometry.ExternalFormats.EsriGrids
{
	public interface IAsciiGridReader : IRasterFileReader
	{
		IRaster Read( Stream inputStream );
	}
}
