/*
 * Builds the SRTM3 tile index. It lists the .hgt.zip files in one server directory for each
 * Srtm3ContinentalRegion value, starting at Australia and stopping before value 7, and stores each
 * cell's region as its integer value. It then saves the index to the cache directory.
 */
using System;
using Valtenor.Common.FileSystem;
using Valtenor.Common.Tasks;

namespace Valtenor.DemLibrary.Srtm
{
	/// <summary>
	/// Fetches the SRTM tile index from the Internet.</summary>
	public class Srtm3IndexFetcher : SrtmIndexFetcherBase
	{
		private readonly ISrtmServerClient srtmServerClient;

		public Srtm3IndexFetcher(INasaSrtmV2ServerClient srtmServerClient, IFileSystem fileSystem)
			: base(fileSystem)
		{
			this.srtmServerClient = srtmServerClient;
		}

		protected override void RegenerateIndex(ITaskExecutionContext taskExecutionContext, string cacheDirectoryPath)
		{
			Index = new SrtmIndex();

			taskExecutionContext.ReportActivity(TaskReportVerbosityLevel.Debug, "SRTM index is missing, it will be generated...");

			// Listing files is slow, so we do it one region at a time.
			for (Srtm3ContinentalRegion region = Srtm3ContinentalRegion.Australia; (int)region < 7; ++region)
			{
				// Uses integer division, so a region with value 3 reports 42. The value is
				// reported before that region is listed.
				int percent = (int)region * 100 / 7;
				taskExecutionContext.ReportProgress(percent);

				taskExecutionContext.Write("Indexing SRTM tiles for the '{0}' region.", region);
				if (taskExecutionContext.ShouldAbort)
				{
					throw new OperationCanceledException();
				}

				// The enum member name is used as the directory, so renaming a member changes the
				// server path that is requested.
				string directory = region.ToString();
				foreach (string filename in srtmServerClient.ListFiles("SRTM3/" + directory))
				{
					if (taskExecutionContext.ShouldAbort)
					{
						throw new OperationCanceledException();
					}

					// Path.GetFileName inside FromFileName strips the directory prefix again, so
					// only the file name decides the cell.
					var cell = SrtmCell.FromFileName(directory + "/" + filename, Srtm3Source.Srtm3Resolution);
					Index.SetValueForCell(cell.Longitude, cell.Latitude, (int)region);
				}
			}

			Index.Save(GetIndexFilePath(cacheDirectoryPath), FileSystem);
		}
	}
}
