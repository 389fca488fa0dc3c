/*
 * Rebuilds the tile index for the SRTMGL1 directory by listing the server and marking each listed
 * tile. RegenerateIndex, the base class hook, replaces Index with an empty one, reports activity,
 * parses each file name with size 3600 through SrtmCell.FromFileName, and marks that cell. The
 * finished index is then saved to the cache path through the base class file system.
 */
using Valtenor.Common.FileSystem;
using Valtenor.Common.Tasks;
using Valtenor.DemLibrary.Srtm;

namespace Valtenor.DemLibrary.SrtmV3
{
    public class SrtmV3R1IndexFetcher : SrtmIndexFetcherBase
    {
        public const string ServerDirectoryPath = @"SRTMGL1.003/2000.02.11";
        private readonly ISrtmServerClient srtmServerClient;

        public SrtmV3R1IndexFetcher(INasaSrtmV3ServerClient srtmServerClient, IFileSystem fileSystem)
            : base(fileSystem)
        {
            this.srtmServerClient = srtmServerClient;
        }

        protected override void RegenerateIndex(ITaskExecutionContext taskExecutionContext, string cacheDirectoryPath)
        {
            Index = new SrtmIndex();
            taskExecutionContext.ReportActivity(TaskReportVerbosityLevel.Normal, "SRTM index is missing, it will be generated...");
            taskExecutionContext.Write("Indexing SRTM tiles...");

            foreach (string fileName in srtmServerClient.ListFiles(ServerDirectoryPath))
            {
                // Aborting throws before Save, so no partial index is written.
                if (taskExecutionContext.ShouldAbort)
                    throw new System.OperationCanceledException();

                SrtmCell srtmCell = SrtmCell.FromFileName(fileName, 3600);
                // The value 1 marks the cell as present; a repeated name just sets the same cell
                // again.
                Index.SetValueForCell(srtmCell.Longitude, srtmCell.Latitude, 1);
            }

            Index.Save(SrtmIndexFetcherBase.GetIndexFilePath(cacheDirectoryPath), FileSystem);
        }
    }
}
