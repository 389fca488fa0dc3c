/*
 * Reads each listed OSM XML file into its own new in-memory database and puts the databases, in
 * file order, on a clone of the input pipeline under "OsmDatabases". Whatever that parameter held
 * before is replaced, and an empty file list gives an empty list. Abort checks and progress
 * messages happen once per file in ReportLoading, before that file is read. The reader itself is
 * built with cancellation turned off, so an abort request only takes effect between files.
 */
using System;
using System.Collections.Generic;
using Valtenor.Common.FileSystem;
using Valtenor.Common.Misc;
using Valtenor.Common.Tasks;

namespace Valtenor.OsmLibrary.OsmProcessing
{
  public class LoadFromFilesOsmDataProcessor : IOsmDataProcessor
  {
    private readonly IList<string> fileNames;
    private readonly OsmReaderSettings osmReaderSettings;
    private readonly ITaskExecutionContext taskExecutionContext;
    private readonly IFileSystem fileSystem;

    public LoadFromFilesOsmDataProcessor(IList<String> fileNames, OsmReaderSettings osmReaderSettings, ITaskExecutionContext taskExecutionContext, IFileSystem fileSystem)
    {
      this.fileNames = fileNames;
      this.osmReaderSettings = osmReaderSettings;
      this.taskExecutionContext = taskExecutionContext;
      this.fileSystem = fileSystem;
    }

    #region Implementation of IOsmDataProcessor

    public Pipeline Process(Pipeline input)
    {
      var databases = new List<InMemoryOsmDatabase>();
      for (int i = 0; i < fileNames.Count; i++)
      {
        var fileName = fileNames[i];
        ReportLoading(fileName, i, fileNames.Count);
        LoadFromFile(fileName, databases);
      }
      var returnPipeline = (Pipeline) input.Clone();
      returnPipeline.SetParameter("OsmDatabases", databases);
      return returnPipeline;
    }

    #endregion

    /// <summary>
    /// Throws TaskAbortedException before the file is opened if an abort was asked for, so no
    /// partly read database is ever added.
    /// </summary>
    private void ReportLoading(string fileName, int index, int totalCount)
    {
      if (taskExecutionContext != null)
      {
        if (taskExecutionContext.ShouldAbort)
          throw new TaskAbortedException();
        // With one file the counter is left out, giving "Loading OSM file 'a.osm'..." rather than
        // "(1/1)".
        if (totalCount > 1)
          taskExecutionContext.Write("Loading OSM file '{0}' ({1}/{2})...", fileName, index + 1, totalCount);
        else
          taskExecutionContext.Write("Loading OSM file '{0}'...", fileName);
      }
    }

    /// <summary>
    /// Each call adds exactly one database, so the list index matches the file's index in
    /// fileNames.
    /// </summary>
    private void LoadFromFile(string fileName, ICollection<InMemoryOsmDatabase> databases)
    {
      var dataSource = new InMemoryOsmDatabase();
      new OsmXmlReader
      {
        Settings = osmReaderSettings,
        AllowCancellation = false, //This is handled in ReportLoading
        TaskExecutionContext = taskExecutionContext
      }
        .Read(fileName, fileSystem, dataSource);
      databases.Add(dataSource);
    }
  }
}
