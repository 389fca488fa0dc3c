/*
 * Writes grid-split OSM databases to one OSM XML file per cell inside a fixed output directory. It
 * reads "GridSize" and "OsmDatabases" from the pipeline, both as set by
 * SplitOsmDataByGridProcessor, and uses each database's Tag, the integer grid cell index, to build
 * the file name. The directory is created once up front, one writer is shared by all cells, and
 * the pipeline is returned unchanged.
 */
using System.Collections.Generic;
using Valtenor.Common.FileSystem;
using System.IO;
using Valtenor.Common.Tasks;
using Valtenor.Geometry;
using System.Globalization;
using Valtenor.Common.Misc;
using System.Runtime.InteropServices;

namespace Valtenor.OsmLibrary.OsmProcessing
{
    public class SaveSplitOsmDataProcessor : IOsmDataProcessor
    {
        private readonly string outputDirectory;
        private readonly IFileSystem fileSystem;
        private readonly ITaskExecutionContext taskExecutionContext;

        public SaveSplitOsmDataProcessor(string outputDirectory, IFileSystem fileSystem, ITaskExecutionContext taskExecutionContext)
        {
            this.outputDirectory = outputDirectory;
            this.fileSystem = fileSystem;
            this.taskExecutionContext = taskExecutionContext;
        }

        public Pipeline Process(Pipeline input)
        {
            double gridSize = (double)input.GetParameter("GridSize");
            IEnumerable<InMemoryOsmDatabase> splits = (IEnumerable<InMemoryOsmDatabase>)input.GetParameter("OsmDatabases");

            SaveSplitsToFiles(gridSize, splits);

            return input;
        }

        private void SaveSplitsToFiles(double gridSize, IEnumerable<InMemoryOsmDatabase> splits)
        {
            fileSystem.EnsureDirectoryExists(outputDirectory);

            OsmXmlWriter writer = new OsmXmlWriter();
            foreach (InMemoryOsmDatabase dataCell in splits)
            {
                // Every split must carry its Point2<int> cell index in Tag; the first one without
                // it raises an exception, after any earlier cells have already been saved.
                if ((dataCell.Tag == null) || !(dataCell.Tag is Point2<int>))
                {
                    throw new InvalidOleVariantTypeException("Splits do not have the necessary grid cell data");
                }

                Point2<int> gridCell = (Point2<int>)dataCell.Tag;
                // The name uses the cell's lower-left corner in coordinate units: cell (3, -2)
                // with grid size 0.5 gives x = 1.5 and y = -1, so cell_1.5_-1.osm; the invariant
                // culture keeps the decimal separator a dot.
                double x = gridCell.X * gridSize;
                double y = gridCell.Y * gridSize;

                string fileName = string.Format(CultureInfo.InvariantCulture, "cell_{0}_{1}.osm", x, y);
                fileName = Path.Combine(outputDirectory, fileName);

                if (taskExecutionContext != null)
                {
                    if (taskExecutionContext.ShouldAbort)
                    {
                        throw new TaskAbortedException();
                    }

                    taskExecutionContext.Write("Saving split OSM grid cell to {0}...", fileName);
                }

                writer.Write(fileName, fileSystem, dataCell);
            }
        }
    }
}
