/*
 * Base for SRTM sources. It works out which whole-degree cells cover a requested area, then merges
 * the loaded cells into one raster cut to that area. CalculateNeededCells returns one unfilled
 * SrtmCell for each covering cell. MergeDemRasterTiles lays each non-empty cell into a raster
 * created by CreateEmptyRasterForMerge. All placement uses integer grid units of 1/Resolution
 * degree, with latitude negated so that rows count southwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using log4net;
using System.Reflection;
using Valtenor.Common.Tasks;
using Valtenor.Geometry;
using Valtenor.Rasters;

namespace Valtenor.DemLibrary.Srtm
{
	public abstract class SrtmSourceBase : DemRasterSourceBase
	{
		private static readonly ILog log = LogManager.GetLogger( MethodBase.GetCurrentMethod().DeclaringType );

		protected SrtmSourceBase(IDemRasterTilesFetcher tilesFetcher)
			: base(tilesFetcher)
		{
		}

		public abstract int Resolution
		{
			get;
		}

		#region <<< IDemRasterSource interface >>>
		public override int Srid
		{
			get
			{
				return 4326;
			}
		}
		#endregion

		#region <<< Static methods >>>
		/// <summary>
		/// Creates a new empty raster that can be used to merge the DEM raster tiles.</summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "2#")]
		protected static GenericInt16Raster CreateEmptyRasterForMerge(BoundingBox area, int resolution, out Point2<int> rasterOriginInGridCoords)
		{
			// Example at resolution 1200 with longitudes 13.5 to 14.25 and latitudes 45.25 to
			// 45.5. West is 16200, east is 17100, and the latitude units are -54300 and -54600.
			// The raster is therefore 901 x 301, its point is (13.5, 45.5), and
			// rasterOriginInGridCoords is (16200, -54600). Floor and Ceiling push a bound that
			// falls between samples outward.
			int firstCellWestCoordinate = (int)Math.Floor(ConvertAngleToCellOffsetLon(area.Bounds.MinX, resolution));
			int firstCellNorthCoordinate = (int)Math.Ceiling(ConvertAngleToCellOffsetLat(area.Bounds.MinY, resolution));
			int lastCellEastCoordinate = (int)Math.Ceiling(ConvertAngleToCellOffsetLon(area.Bounds.MaxX, resolution));
			int lastCellSouthCoordinate = (int)Math.Floor(ConvertAngleToCellOffsetLat(area.Bounds.MaxY, resolution));

			int resultWidth = lastCellEastCoordinate - firstCellWestCoordinate + 1;
			int resultHeight = firstCellNorthCoordinate - lastCellSouthCoordinate + 1;

			var result = new GenericInt16Raster(resultWidth, resultHeight,
				new PointD2((double)firstCellWestCoordinate / resolution, -(double)lastCellSouthCoordinate / resolution),
				1.0d / resolution, -1.0d / resolution, short.MinValue);
				result.Initialize();
				result.Srid = 4326;

			rasterOriginInGridCoords = new Point2<int>( firstCellWestCoordinate, lastCellSouthCoordinate );

			return result;
		}
		#endregion
		#region <<< SrtmSource<SrtmCell> abstract overrides >>>
		protected override IList<IRaster> CalculateNeededCells( BoundingBox area )
		{
			List<IRaster> result = new List<IRaster>();

			// With the same area, the only cell is (13, 45). Longitudes -0.5 to 0.5 give cells -1
			// and 0. A maximum that lies exactly on a whole degree, such as 14.0, also adds the
			// cell that starts there.
			for( int lat = CalculateCellDegreesLatitude( area.Bounds.MinY ); lat <= CalculateCellDegreesLatitude( area.Bounds.MaxY ); lat++ )
			{
				for( int lon = CalculateCellDegreesLongitude( area.Bounds.MinX ); lon <= CalculateCellDegreesLongitude( area.Bounds.MaxX ); lon++ )
				{
					var cell = new SrtmCell( lon, lat, Resolution );
					result.Add( cell );
				}
			}

			return result;
		}

		/// <summary>
		/// Merges the tiles in the input list to a single (non-tiled) grid.</summary>
		protected override IRaster MergeDemRasterTiles(ITaskExecutionContext taskExecutionContext, IList<IRaster> demRasterTiles, BoundingBox area)
		{
			// All returns true on an empty list, so receiving no tiles at all also gives a
			// NullRaster.
			if (AreAllCellsEmpty(demRasterTiles))
			{
				return new NullRaster();
			}

			Point2<int> rasterOriginInGridCoords;
			var result = CreateEmptyRasterForMerge( area, Resolution, out rasterOriginInGridCoords );
			taskExecutionContext.ReportProgress(90);
			taskExecutionContext.ReportActivity(TaskReportVerbosityLevel.Normal, "Merging DEM data...");

			foreach (SrtmCell cell in demRasterTiles)
			{
				if (!cell.IsEmpty)
				{
					// Continuing the example, a cell with Origin (13, 46) sits at grid position
					// (15600, -55200), so it is copied at offset (-600, -600) from the result's
					// top-left.
					var cellOriginPos = new Point2<int>(ConvertAngleToCellOffsetLon(cell.Origin.X), ConvertAngleToCellOffsetLat(cell.Origin.Y));
					RasterUtils.CopyData(cell, result, cellOriginPos.X - rasterOriginInGridCoords.X, cellOriginPos.Y - rasterOriginInGridCoords.Y);
				}
			}

			// Statistics are computed only when info logging is on, because they are used only for
			// this message.
			if (log.IsInfoEnabled)
			{
				var statistics = RasterUtils.CalculateStatistics(result);
				log.InfoFormat(
					CultureInfo.InvariantCulture,
					"Loaded DEM data ({0} x {1}), min elevation={3}, max elevation={4}, contains voids={2}",
					result.RasterWidth, result.RasterHeight, statistics.HasMissingPoints, statistics.MinValue, statistics.MaxValue
				);
			}

			return result;
		}

		protected int ConvertAngleToCellOffsetLon(double angle)
		{
			// The cast truncates toward zero, unlike the Floor and Ceiling used for the area
			// bounds. Cell origins are whole degrees, so the product is already whole.
			return (int)(angle * Resolution);
		}

		protected int ConvertAngleToCellOffsetLat(double angle)
		{
			// Negated, so latitude 46 gives -55200 at resolution 1200.
			return -(int)(angle * Resolution);
		}
		#endregion

		#region <<< Privates >>>
		/// <summary>
		/// Converts an angle to a grid offset. I.e. resolution is doubled, we get the coordinate on the scale 2x denser grid.</summary>
		private static double ConvertAngleToCellOffsetLon(double angle, int resolution)
		{
			return angle * resolution;
		}

		/// <summary>
		/// Converts an angle to a grid offset. I.e. resolution is doubled, we get the coordinate on the scale 2x denser grid.</summary>
		private static double ConvertAngleToCellOffsetLat(double angle, int resolution)
		{
			return -angle * resolution;
		}

		private static int CalculateCellDegreesLongitude(double angle)
		{
			int result;

			// For non-negative angles the cast already floors. Negative angles need Math.Floor so
			// that -0.5 maps to cell -1 rather than 0. The result is then clamped to -180 to 179,
			// the range that SrtmIndex accepts.
			if (angle >= 0)
			{
				result = (int)angle;
			}
			else
			{
				result = (int)Math.Floor(angle);
			}

			return MathExt.MinMax(result, -180, 179);
		}

		private static int CalculateCellDegreesLatitude(double angle)
		{
			int result;

			if (angle >= 0)
			{
				result = (int)angle;
			}
			else
			{
				result = (int)Math.Floor(angle);
			}

			// Clamping to -90 to 89 puts latitude 90 into cell 89.
			return MathExt.MinMax(result, -90, 89);
		}

		private static bool AreAllCellsEmpty(IEnumerable<IRaster> cells)
		{
			return cells.All(x => x.IsEmpty);
		}
		#endregion
	}
}
