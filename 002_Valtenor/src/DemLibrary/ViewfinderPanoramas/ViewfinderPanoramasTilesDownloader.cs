/*
 * Provides DEM cells for a source from its disk cache. For each requested SRTM cell,
 * FetchDemRasterTiles reads the cell's .hgt file from the cache folder, downloading it first if it
 * is not there. DownloadCell fetches the cell's zip, unpacks it and keeps only the matching .hgt
 * file, under its standard name. An HTTP 404 makes DownloadCell return false, and the cell is then
 * handed back unread. Initialize must be called before fetching, because the cache folder is
 * derived from the source's id.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using log4net;
using Valtenor.Common.Caching;
using Valtenor.Common.FileSystem;
using Valtenor.Common.Misc;
using Valtenor.Common.Tasks;
using Valtenor.Common.Web;
using Valtenor.DemLibrary.Srtm;
using Valtenor.Rasters;

namespace Valtenor.DemLibrary.ViewfinderPanoramas
{
	/// <summary>
	/// Downloads one-degree .hgt cells of Jonathan de Ferranti's Viewfinder Panoramas DEM1 set
	/// (one file per cell, e.g. dem1/N46E010.zip) into the disk cache and reads them from there.
	/// A cell the server has no file for is handed back without data.
	/// </summary>
	public class ViewfinderPanoramasTilesDownloader : IDemRasterTilesFetcher
	{
		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		private readonly IRasterFileReader cellFileReader;
		private readonly IDiskCache diskCache;
		private readonly IFileSystem fileSystem;
		private readonly IZipper zipper;
		private readonly IWebClientFactory webClientFactory;
		private string serverUrl = "http://viewfinderpanoramas.org/dem1/";
		/// <summary>
		/// Null until Initialize sets it; FetchDemRasterTiles reads its SourceId.
		/// </summary>
		private DemRasterSourceBase demRasterSource;

		public ViewfinderPanoramasTilesDownloader(IRasterFileReader cellFileReader, IDiskCache diskCache, IFileSystem fileSystem, IZipper zipper, IWebClientFactory webClientFactory)
		{
			this.cellFileReader = cellFileReader;
			this.diskCache = diskCache;
			this.fileSystem = fileSystem;
			this.zipper = zipper;
			this.webClientFactory = webClientFactory;
		}

		/// <summary>
		/// The address of the DEM1 folder; it must end with '/'.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1056:UriPropertiesShouldNotBeStrings")]
		public string ServerUrl
		{
			get { return serverUrl; }
			set { serverUrl = value; }
		}

		public void Initialize(DemRasterSourceBase demRasterSource)
		{
			this.demRasterSource = demRasterSource;
		}

		public IList<IRaster> FetchDemRasterTiles(ITaskExecutionContext taskExecutionContext, IList<IRaster> demRasterTiles)
		{
			string cacheDirectoryPath = diskCache.GetFullFilePath(RasterUtils.GetRasterCacheLocalPath(demRasterSource.SourceId));

			var result = new List<IRaster>();
			for (int i = 0; i < demRasterTiles.Count; i++)
			{
				// Abort is checked before each cell, so a cancelled run stops between downloads.
				if (taskExecutionContext.ShouldAbort)
				{
					throw new TaskAbortedException();
				}

				// Progress spans 0 to under 90 by integer division: with 4 cells it reports 0, 22,
				// 45 and 67.
				taskExecutionContext.ReportProgress(i * 90 / demRasterTiles.Count);

				// Every requested tile must be an SrtmCell; any other raster type fails this cast.
				var cell = (SrtmCell)demRasterTiles[i];
				string cellFileName = SrtmDirectoryTilesFetcher.GetCellFileName(cell);
				string cellFilePath = Path.Combine(cacheDirectoryPath, cellFileName);
				// A file already in the cache skips the download.
				if (fileSystem.DoesFileExist(cellFilePath) || DownloadCell(taskExecutionContext, cellFileName, cacheDirectoryPath, cellFilePath))
				{
					result.Add(cellFileReader.ReadFromFile(cellFilePath));
				}
				else
				{
					// The unread cell keeps its place, so the result stays index-aligned with the
					// input.
					result.Add(cell);
				}
			}

			return result;
		}

		/// <summary>
		/// Returns false when the server has no file for the cell.
		/// </summary>
		private bool DownloadCell(ITaskExecutionContext taskExecutionContext, string cellFileName, string cacheDirectoryPath, string cellFilePath)
		{
			// For example, N46E010.hgt becomes N46E010.zip.
			string zipFileName = Path.GetFileNameWithoutExtension(cellFileName) + ".zip";
			var address = new Uri(serverUrl + zipFileName);
			taskExecutionContext.Write("Downloading DEM cell '{0}'...", zipFileName);

			byte[] zipData;
			using (var webClient = new FactoryLease<IWebClient>(webClientFactory.CreateWebClient(), webClientFactory))
			{
				try
				{
					zipData = webClient.Obj.DownloadData(address, TimeSpan.FromSeconds(60));
				}
				catch (WebException ex)
				{
					var response = ex.Response as HttpWebResponse;
					// Only a 404 means the cell is missing; every other failure is rethrown.
					if (response != null && response.StatusCode == HttpStatusCode.NotFound)
					{
						log.InfoFormat(CultureInfo.InvariantCulture, "No DEM cell at '{0}'", address);
						return false;
					}

					throw;
				}
			}

			fileSystem.EnsureDirectoryExists(cacheDirectoryPath);
			string zipFilePath = Path.Combine(cacheDirectoryPath, zipFileName);
			// The data is written to a file first, because the zipper unpacks from a file path.
			using (Stream stream = fileSystem.OpenFileToWrite(zipFilePath))
			{
				stream.Write(zipData, 0, zipData.Length);
			}

			// The archive may keep the .hgt file in a sub-folder; it is moved to the cache folder
			// under its standard name.
			IList<string> unzippedFiles = zipper.Unzip(zipFilePath, cacheDirectoryPath);
			// The archive is deleted right after unpacking, so only the extracted files remain.
			fileSystem.DeleteFile(zipFilePath, false);

			bool found = false;
			foreach (string unzippedFile in unzippedFiles)
			{
				// The name comparison ignores case. Only the first matching file is kept; any
				// later match and all other files are deleted.
				if (!found && string.Equals(Path.GetFileName(unzippedFile), cellFileName, StringComparison.OrdinalIgnoreCase))
				{
					// Comparing full paths avoids moving a file onto itself when it already sits
					// at the target path.
					if (!string.Equals(Path.GetFullPath(unzippedFile), Path.GetFullPath(cellFilePath), StringComparison.Ordinal))
					{
						fileSystem.MoveFile(unzippedFile, cellFilePath);
					}

					found = true;
				}
				else
				{
					fileSystem.DeleteFile(unzippedFile, false);
				}
			}

			if (!found)
			{
				// By this point the archive and its other files are deleted, so the cache holds
				// nothing for this cell.
				throw new DemException(
					string.Format(CultureInfo.InvariantCulture, "The downloaded file '{0}' does not hold '{1}'.", address, cellFileName),
					DemErrorType.NoDemDataAvailable);
			}

			return true;
		}
	}
}
