using Valtenor.Common.Tasks;
using Valtenor.Geometry;

namespace Valtenor.Rasters
{
	/// <summary>
	/// A source of raster data (such as a DEM) that delivers the raster covering an area.
	/// </summary>
	public interface IRasterSource
	{
		string SourceId { get; }
		string SourceDescription { get; }
		string AttributionText { get; set; }
		string CopyrightDetails { get; }
		int Srid { get; }

		IRaster FetchRaster(ITaskExecutionContext taskExecutionContext, BoundingBox area);
	}
}
