using Valtenor.Rasters;

namespace Valtenor.DemLibrary.Srtm
{
	/// <summary>
	/// Reads one SRTM1 (one arc-second, 3601x3601 samples) .hgt cell file into a raster.
	/// </summary>
	public interface ISrtm1CellFileReader : IRasterFileReader
	{
	}
}
