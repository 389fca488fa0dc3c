/*
 * Contract that derives a contours set from a DEM raster and isopleting settings.
 */
using Valtenor.Geometry.Contours;
using Valtenor.Rasters;

namespace Valtenor.DemLibrary.Isopleting
{
	public interface IIsopletingAlgorithm
	{
		IContoursSet Isoplete( IRaster dem, IsopleteSettings settings );
	}
}
