using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using log4net;
using Valtenor.Common.FileSystem;
using Valtenor.Common.Tasks;
using Valtenor.Rasters;

namespace Valtenor.DemLibrary.Srtm
{
	/// <summary>
	/// Reads the needed SRTM cells from .hgt files in one local folder. A cell whose file does not
	/// exist is handed back without data.
	/// </summary>
	public class SrtmDirectoryTilesFetcher : IDemRasterTilesFetcher
	{
		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		private readonly string rasterDir;
		private readonly IRasterFileReader cellFileReader;
		private readonly IFileSystem fileSystem;

		public SrtmDirectoryTilesFetcher(string rasterDir, IRasterFileReader cellFileReader, IFileSystem fileSystem)
		{
			this.rasterDir = rasterDir;
			this.cellFileReader = cellFileReader;
			this.fileSystem = fileSystem;
		}

		/// <summary>
		/// Everything this fetcher needs comes through its constructor.
		/// </summary>
		public void Initialize(DemRasterSourceBase demRasterSource)
		{
			log.DebugFormat("SRTM cells of source '{0}' are read from '{1}'", demRasterSource.GetType().Name, rasterDir);
		}

		public IList<IRaster> FetchDemRasterTiles(ITaskExecutionContext taskExecutionContext, IList<IRaster> demRasterTiles)
		{
			var result = new List<IRaster>();
			for (int i = 0; i < demRasterTiles.Count; i++)
			{
				if (taskExecutionContext.ShouldAbort)
				{
					throw new TaskAbortedException();
				}

				var cell = (SrtmCell)demRasterTiles[i];
				taskExecutionContext.ReportProgress(i * 90 / demRasterTiles.Count);

				string fileName = Path.Combine(rasterDir, GetCellFileName(cell));
				if (fileSystem.DoesFileExist(fileName))
				{
					taskExecutionContext.Write("Reading DEM cell '{0}'", fileName);
					result.Add(cellFileReader.ReadFromFile(fileName));
				}
				else
				{
					result.Add(cell);
				}
			}

			return result;
		}

		/// <summary>
		/// The standard .hgt name of a cell, e.g. longitude -71 and latitude 44 give "N44W071.hgt".
		/// </summary>
		public static string GetCellFileName(SrtmCell cell)
		{
			return string.Format(
				CultureInfo.InvariantCulture,
				"{0}{1:00}{2}{3:000}.hgt",
				cell.Latitude >= 0 ? 'N' : 'S',
				System.Math.Abs(cell.Latitude),
				cell.Longitude >= 0 ? 'E' : 'W',
				System.Math.Abs(cell.Longitude));
		}
	}
}
