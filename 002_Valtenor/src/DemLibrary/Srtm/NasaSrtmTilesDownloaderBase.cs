using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using log4net;
using Valtenor.Common.Caching;
using Valtenor.Common.FileSystem;
using Valtenor.Common.Tasks;
using Valtenor.Rasters;

namespace Valtenor.DemLibrary.Srtm
{
	/// <summary>
	/// Fetches SRTM cells from a NASA server into the disk cache: the server's tile index says
	/// which cells exist (and where), missing cells are downloaded as .hgt.zip files and unzipped,
	/// and the .hgt files are then read from the cache.
	/// </summary>
	public abstract class NasaSrtmTilesDownloaderBase : IDemRasterTilesFetcher
	{
		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		private readonly ISrtmServerClient srtmServerClient;
		private readonly ISrtmIndexFetcher indexFetcher;
		private readonly IRasterFileReader cellFileReader;
		private readonly IDiskCache diskCache;
		private readonly IFileSystem fileSystem;
		private readonly IZipper zipper;
		private DemRasterSourceBase demRasterSource;

		protected NasaSrtmTilesDownloaderBase(ISrtmServerClient srtmServerClient, ISrtmIndexFetcher indexFetcher, IRasterFileReader cellFileReader, IDiskCache diskCache, IFileSystem fileSystem, IZipper zipper)
		{
			this.srtmServerClient = srtmServerClient;
			this.indexFetcher = indexFetcher;
			this.cellFileReader = cellFileReader;
			this.diskCache = diskCache;
			this.fileSystem = fileSystem;
			this.zipper = zipper;
		}

		/// <summary>
		/// Intervals per degree of the cells this downloader serves (3600 or 1200).
		/// </summary>
		protected abstract int Resolution { get; }

		/// <summary>
		/// The server directory of the data set, relative to the server client's base address.
		/// </summary>
		protected abstract string RemoteDirectory { get; }

		/// <summary>
		/// The sub-directory of RemoteDirectory that holds a cell, from the cell's value in the tile
		/// index; null when all cells lie directly in RemoteDirectory.
		/// </summary>
		protected abstract string GetCellRemoteLocation(int indexCellValue);

		/// <summary>
		/// The name of a cell's zip file on the server; by default the cell's file name with ".zip",
		/// for example, (-71, 44) gives "N44W071.hgt.zip".
		/// </summary>
		protected virtual string CalculateCellRemoteZipFileName(SrtmCell cell)
		{
			return SrtmDirectoryTilesFetcher.GetCellFileName(cell) + ".zip";
		}

		public void Initialize(DemRasterSourceBase demRasterSource)
		{
			this.demRasterSource = demRasterSource;
		}

		public IList<IRaster> FetchDemRasterTiles(ITaskExecutionContext taskExecutionContext, IList<IRaster> demRasterTiles)
		{
			string cacheDirectoryPath = diskCache.GetFullFilePath(CacheLocalPath);
			SrtmIndex index = indexFetcher.FetchSrtmIndex(taskExecutionContext, cacheDirectoryPath);

			var result = new List<IRaster>();
			for (int i = 0; i < demRasterTiles.Count; i++)
			{
				if (taskExecutionContext.ShouldAbort)
				{
					throw new TaskAbortedException();
				}

				taskExecutionContext.ReportProgress(i * 90 / demRasterTiles.Count);

				var cell = (SrtmCell)demRasterTiles[i];
				int indexCellValue = index.GetValueForCell(cell.Longitude, cell.Latitude);
				// 0 in the index means the server has no tile for this cell (sea, or outside the
				// SRTM coverage), so the cell stays without data.
				if (indexCellValue == 0)
				{
					result.Add(new SrtmCell(cell.Longitude, cell.Latitude, Resolution));
					continue;
				}

				string cellFilePath = Path.Combine(cacheDirectoryPath, SrtmDirectoryTilesFetcher.GetCellFileName(cell));
				if (!fileSystem.DoesFileExist(cellFilePath))
				{
					DownloadCell(taskExecutionContext, cell, indexCellValue, cacheDirectoryPath, cellFilePath);
				}

				result.Add(cellFileReader.ReadFromFile(cellFilePath));
			}

			return result;
		}

		/// <summary>
		/// Deletes every downloaded cell (and the tile index) of this source from the disk cache.
		/// </summary>
		public void ClearCache()
		{
			diskCache.ClearCacheDirectory(CacheLocalPath);
		}

		private string CacheLocalPath
		{
			get { return RasterUtils.GetRasterCacheLocalPath(demRasterSource.SourceId); }
		}

		private void DownloadCell(ITaskExecutionContext taskExecutionContext, SrtmCell cell, int indexCellValue, string cacheDirectoryPath, string cellFilePath)
		{
			string zipFileName = CalculateCellRemoteZipFileName(cell);
			string location = GetCellRemoteLocation(indexCellValue);
			string remoteDirectory = location == null ? RemoteDirectory : RemoteDirectory + "/" + location;

			taskExecutionContext.Write("Downloading SRTM cell '{0}'...", zipFileName);
			log.InfoFormat(CultureInfo.InvariantCulture, "Downloading SRTM cell '{0}/{1}'", remoteDirectory, zipFileName);

			byte[] zipData = srtmServerClient.DownloadFile(remoteDirectory, zipFileName);

			fileSystem.EnsureDirectoryExists(cacheDirectoryPath);
			string zipFilePath = Path.Combine(cacheDirectoryPath, zipFileName);
			using (Stream stream = fileSystem.OpenFileToWrite(zipFilePath))
			{
				stream.Write(zipData, 0, zipData.Length);
			}

			IList<string> unzippedFiles = zipper.Unzip(zipFilePath, cacheDirectoryPath);
			fileSystem.DeleteFile(zipFilePath, false);

			// The archive holds one .hgt file; it gets the standard cell name in the cache so the
			// next request finds it without downloading again.
			foreach (string unzippedFile in unzippedFiles)
			{
				if (unzippedFile.EndsWith(".hgt", StringComparison.OrdinalIgnoreCase))
				{
					if (!string.Equals(Path.GetFullPath(unzippedFile), Path.GetFullPath(cellFilePath), StringComparison.Ordinal))
					{
						fileSystem.MoveFile(unzippedFile, cellFilePath);
					}

					return;
				}
			}

			throw new DemException(
				string.Format(CultureInfo.InvariantCulture, "The downloaded SRTM file '{0}' holds no .hgt file.", zipFileName),
				DemErrorType.NoDemDataAvailable);
		}
	}
}
