/*
 * Builds the SRTM1 tile index. It lists the .hgt.zip files in the server directories
 * SRTM1/Region_01 through SRTM1/Region_07 and records, for each parsed cell, the number of the
 * region that holds it. It then saves the finished index to the cache directory.
 */
using System;
using System.Globalization;
using Valtenor.Common.FileSystem;
using Valtenor.Common.Tasks;

namespace Valtenor.DemLibrary.Srtm
{
	/// <summary>
	/// Fetches the SRTM tile index from the Internet.</summary>
	public class Srtm1IndexFetcher : SrtmIndexFetcherBase
	{
		private readonly ISrtmServerClient srtmServerClient;

		public Srtm1IndexFetcher(INasaSrtmV2ServerClient srtmServerClient, IFileSystem fileSystem)
			: base(fileSystem)
		{
			this.srtmServerClient = srtmServerClient;
		}

		protected override void RegenerateIndex(ITaskExecutionContext taskExecutionContext, string cacheDirectoryPath)
		{
			Index = new SrtmIndex();

			taskExecutionContext.ReportActivity(TaskReportVerbosityLevel.Debug, "SRTM index is missing, it will be generated...");

			// Listing files is slow, so we do it one region at a time.
			for (int regionNo = 1; regionNo <= 7; regionNo++)
			{
				// Progress is reported before the region is listed, so region 1 reports 14 and
				// region 7 reports 100.
				int percent = (int)(((double)regionNo / 7.0) * 100.0);
				taskExecutionContext.ReportProgress(percent);

				taskExecutionContext.Write("Indexing SRTM tiles for the '{0}' region.", regionNo);
				// Abort is checked once per region and once per file. Throwing skips the final
				// Save, so a cancelled run writes no index file.
				if (taskExecutionContext.ShouldAbort)
				{
					throw new OperationCanceledException();
				}

				foreach (string filename in srtmServerClient.ListFiles("SRTM1/Region_0" + regionNo.ToString(CultureInfo.InvariantCulture)))
				{
					if (taskExecutionContext.ShouldAbort)
					{
						throw new OperationCanceledException();
					}

					var cell = SrtmCell.FromFileName(filename, Srtm1Source.Srtm1Resolution);
					Index.SetValueForCell(cell.Longitude, cell.Latitude, regionNo);
				}
			}

			Index.Save(GetIndexFilePath(cacheDirectoryPath), FileSystem);
		}
	}
}
