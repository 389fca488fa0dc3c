using System;
using System.IO;
using Valtenor.Geometry;

namespace Valtenor.Rasters
{
	/// <summary>
	/// Helpers for working with <see cref="IRaster"/>s.
	/// </summary>
	public static class RasterUtils
	{
		/// <summary>
		/// Folder, relative to the disk cache, that holds the files of a raster source.
		/// </summary>
		private const string RasterCacheFolder = "Rasters";

		/// <summary>
		/// The cell whose area contains the point. Cells reach half a cell either side of their
		/// centre, so the point is rounded to the nearest cell centre. The result may lie outside
		/// the raster.
		/// </summary>
		public static Point2<int> GetCellLocalCoordinates(IRaster raster, IPointD2 point)
		{
			int x = (int)Math.Floor((point.X - raster.Origin.X) / raster.CellWidth + 0.5);
			int y = (int)Math.Floor((point.Y - raster.Origin.Y) / raster.CellHeight + 0.5);
			return new Point2<int>(x, y);
		}

		/// <summary>
		/// Minimum and maximum of all cell values, and whether any cell holds no data.
		/// </summary>
		public static RasterStatistics CalculateStatistics(IRaster raster)
		{
			RasterStatistics statistics = new RasterStatistics();
			for (int y = 0; y < raster.RasterHeight; y++)
			{
				for (int x = 0; x < raster.RasterWidth; x++)
				{
					double? value = GetCellValueAsDouble(raster, x, y);
					if (value.HasValue)
					{
						statistics.MinValue = Math.Min(statistics.MinValue, value.Value);
						statistics.MaxValue = Math.Max(statistics.MaxValue, value.Value);
					}
					else
					{
						statistics.HasMissingPoints = true;
					}
				}
			}
			return statistics;
		}

		/// <summary>
		/// Copies every cell of the source into the destination, with source cell (0, 0) going to
		/// destination cell (destinationOffsetX, destinationOffsetY). No-data cells are copied as no
		/// data; cells falling outside the destination are skipped. Values are read in the source's
		/// native type.
		/// </summary>
		public static void CopyData(IRaster source, IRaster destination, int destinationOffsetX, int destinationOffsetY)
		{
			int fromX = Math.Max(0, -destinationOffsetX);
			int toX = Math.Min(source.RasterWidth, destination.RasterWidth - destinationOffsetX);
			int fromY = Math.Max(0, -destinationOffsetY);
			int toY = Math.Min(source.RasterHeight, destination.RasterHeight - destinationOffsetY);
			RasterValueType valueType = source.RasterValueType;
			for (int y = fromY; y < toY; y++)
			{
				for (int x = fromX; x < toX; x++)
				{
					int destX = x + destinationOffsetX;
					int destY = y + destinationOffsetY;
					switch (valueType)
					{
						case RasterValueType.Int16:
							destination.SetCellValue(destX, destY, source.GetCellValueInt16(x, y));
							break;
						case RasterValueType.Int32:
							destination.SetCellValue(destX, destY, source.GetCellValueInt32(x, y));
							break;
						default:
							destination.SetCellValue(destX, destY, source.GetCellValueDouble(x, y));
							break;
					}
				}
			}
		}

		/// <summary>
		/// Folder for a raster source's files, relative to the disk cache, e.g. "Rasters\Alps".
		/// </summary>
		public static string GetRasterCacheLocalPath(string sourceId)
		{
			return Path.Combine(RasterCacheFolder, sourceId);
		}

		private static double? GetCellValueAsDouble(IRaster raster, int x, int y)
		{
			switch (raster.RasterValueType)
			{
				case RasterValueType.Int16:
					return raster.GetCellValueInt16(x, y);
				case RasterValueType.Int32:
					return raster.GetCellValueInt32(x, y);
				default:
					return raster.GetCellValueDouble(x, y);
			}
		}
	}
}
