/*
 * Contract that renders a DEM raster over a map area into a bitmap raster, coloured by an
 * elevation colouring method.
 */
using Valtenor.DemLibrary.Shading;
using Valtenor.Geometry;
using Valtenor.Rasters;

namespace Valtenor.DemLibrary.Algorithms
{
	public interface IElevationColorer
	{
		IBitmapRaster GenerateElevationColoringImage( IRaster dem, BoundingBox mapArea, int bitmapSrid, double sampleRate, IElevationColoringMethod coloringMethod );
	}
}
