using System.Collections.Generic;
using Valtenor.Common.Tasks;
using Valtenor.Geometry;
using Valtenor.Rasters;

namespace Valtenor.DemLibrary.Srtm
{
	public class DummySrtm3Source : Srtm3Source
	{
		public DummySrtm3Source()
			: base( new DummyDemRasterTilesFetcher() )
		{
		}

		#region <<< IDemRasterSource interface >>>
		public override string AttributionText
		{
			get { return string.Empty; }
			set { /* NOP */ }
		}

		public override string CopyrightDetails
		{
			get { return string.Empty; }
		}

		public override string SourceId
		{
			get { return "SRTM3"; }
		}

		public override string SourceDescription
		{
			get { return "Dummy SRTM3"; }
		}
		#endregion

		/// <summary>
		/// Merges the tiles in the input list to a single (non-tiled) grid.</summary>
		protected override IRaster MergeDemRasterTiles(ITaskExecutionContext taskExecutionContext, IList<IRaster> demRasterTiles, BoundingBox area)
		{
			// Unlike the base merge, this never returns a NullRaster for empty input and reports
			// no progress or statistics. Each tile is initialized and copied whatever its content,
			// at its grid offset from the result's top-left.
			Point2<int> rasterOriginInGridCoords;
			GenericInt16Raster result = CreateEmptyRasterForMerge( area, Resolution, out rasterOriginInGridCoords );

			foreach( SrtmCell tile in demRasterTiles )
			{
				tile.Initialize();
				var tileOriginPos = new Point2<int>( ConvertAngleToCellOffsetLon( tile.Origin.X ), ConvertAngleToCellOffsetLat( tile.Origin.Y ) );
				RasterUtils.CopyData( tile, result, tileOriginPos.X - rasterOriginInGridCoords.X, tileOriginPos.Y - rasterOriginInGridCoords.Y );
			}

			return result;
		}
	}
}
