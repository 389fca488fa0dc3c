/*
 * Writes each in-memory OSM database in the pipeline's "OsmDatabases" list as OSM XML to the file
 * name at the same index in the configured list, then returns the pipeline unchanged. Before each
 * write it checks for an abort request, reports progress and creates the target directory if it is
 * missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valtenor.Common.Tasks;
using Valtenor.Common.Misc;
using Valtenor.Common.FileSystem;
using System.IO;
using System.Globalization;

namespace Valtenor.OsmLibrary.OsmProcessing
{
    public class SaveOsmDataProcessor : IOsmDataProcessor
    {
        private readonly IList<string> outputFileNames;
        private readonly IFileSystem fileSystem;
        private readonly ITaskExecutionContext taskExecutionContext;

        public SaveOsmDataProcessor(IList<string> outputFileNames, IFileSystem fileSystem, ITaskExecutionContext taskExecutionContext)
        {
            this.outputFileNames = outputFileNames;
            this.fileSystem = fileSystem;
            this.taskExecutionContext = taskExecutionContext;
        }

        public Pipeline Process(Pipeline input)
        {
            IList<InMemoryOsmDatabase> editables = (IList<InMemoryOsmDatabase>)input.GetParameter("OsmDatabases");

            // The two lists are paired by index, so a count mismatch stops the step before any
            // file is written.
            if (outputFileNames.Count != editables.Count)
            {
                throw new InvalidOperationException(
                    string.Format(CultureInfo.InvariantCulture, "The number of file names does not match the number of OSM sources", outputFileNames.Count, editables.Count));
            }

            for (int i = 0; i < editables.Count; i++)
            {
                if (taskExecutionContext != null)
                {
                    if (taskExecutionContext.ShouldAbort)
                    {
                        throw new TaskAbortedException();
                    }

                    taskExecutionContext.Write("Saving OSM source '{0}' ({1}/{2})...", outputFileNames[i], i + 1, editables.Count);
                }

                // Each file may sit in a different directory, so the directory is ensured per file
                // rather than once for the whole list.
                fileSystem.EnsureDirectoryExists(Path.GetDirectoryName(outputFileNames[i]));
                // A new writer is created for every database.
                OsmXmlWriter writer = new OsmXmlWriter();
                writer.Write(outputFileNames[i], fileSystem, editables[i]);
            }

            return input;
        }
    }
}
