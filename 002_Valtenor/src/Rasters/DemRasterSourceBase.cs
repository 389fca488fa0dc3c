using System.Collections.Generic;
using Valtenor.Geometry;
using Valtenor.Common.Tasks;

namespace Valtenor.Rasters
{
	/// <summary>
	/// A base class for all DEM raster sources.
	/// </summary>
	public abstract class DemRasterSourceBase : IRasterSource
	{
		private readonly IDemRasterTilesFetcher tilesFetcher;

		#region ISourceDataFetcher Members

		public abstract string AttributionText { get; set; }

		public abstract string CopyrightDetails { get; }

		public abstract string SourceId { get; }

		public abstract string SourceDescription { get; }

		public abstract int Srid { get; }

		#endregion

		protected abstract IRaster MergeDemRasterTiles(ITaskExecutionContext taskExecutionContext, IList<IRaster> demRasterTiles, BoundingBox area);

		/// <summary>
		/// Calculates the needed DEM raster cells for the specified area.
		/// </summary>
		/// <param name="area">The area.</param>
		/// <returns>List of all required DEM raster cells</returns>
		protected abstract IList<IRaster> CalculateNeededCells(BoundingBox area);

		/// <summary>
		/// Fetches the elevations for the specified area.
		/// </summary>
		/// <param name="taskExecutionContext">The task execution context.</param>
		/// <param name="area">The area to fetch.</param>
		/// <returns>Combined DEM raster raster that contains fetched elevations</returns>
		public IRaster FetchRaster(ITaskExecutionContext taskExecutionContext, BoundingBox area)
		{
			IList<IRaster> neededTiles = CalculateNeededCells(area);
			IList<IRaster> theDemRasterTiles = tilesFetcher.FetchDemRasterTiles(taskExecutionContext, neededTiles);
			IRaster result = MergeDemRasterTiles(taskExecutionContext, theDemRasterTiles, area);
			return result;
		}
		
		/// <summary>
		/// The fetcher is handed this partly constructed source. Derived constructors have not run
		/// yet, so Initialize must not rely on state set there.
		/// </summary>
		protected DemRasterSourceBase(IDemRasterTilesFetcher tilesFetcher)
		{
			this.tilesFetcher = tilesFetcher;
			tilesFetcher.Initialize(this);
		}
		
		protected IDemRasterTilesFetcher TilesFetcher
		{
			get { return tilesFetcher; }
		}
	}
}
