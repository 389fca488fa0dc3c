/*
 * Contract that turns a DEM raster, map area, target SRID, sample rate and shading method with its
 * parameters into a bitmap raster.
 */
using Valtenor.DemLibrary.Shading;
using Valtenor.Geometry;
using Valtenor.Rasters;

namespace Valtenor.DemLibrary.Algorithms.Hillshading
{
	public interface IHillshader
	{
		IBitmapRaster GenerateShadedReliefImage( IRaster dem, BoundingBox mapArea, int bitmapSrid, double sampleRate, IShadingMethod shadingMethod, ShadingParameters shadingParameters );
	}
}
