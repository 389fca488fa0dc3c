using Valtenor.Rasters;

namespace Valtenor.DemLibrary.Srtm
{
	/// <summary>
	/// Reads one SRTM3 (three arc-second, 1201x1201 samples) .hgt cell file into a raster.
	/// </summary>
	public interface ISrtm3CellFileReader : IRasterFileReader
	{
	}
}
