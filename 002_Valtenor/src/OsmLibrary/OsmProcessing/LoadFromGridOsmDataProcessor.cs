/*
 * Holds the settings for loading OSM data from a grid: the area to load, the grid size, the grid
 * directory, reader settings, a task context and a file system. The constructor sets them all
 * once, and they stay read-only after that.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Valtenor.Common.FileSystem;
using Valtenor.Common.Misc;
using Valtenor.Common.Tasks;
using Valtenor.Geometry;

namespace Valtenor.OsmLibrary.OsmProcessing
{
  public class LoadFromGridOsmDataProcessor : IOsmDataProcessor
  {
    private readonly Bounds2 loadBounds;
    private readonly Double gridSize;
    private readonly String gridDirectory;
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    private readonly OsmReaderSettings osmReaderSettings;
    private readonly ITaskExecutionContext taskExecutionContext;
    private readonly IFileSystem fileSystem;

    #region Constructor

    /// <summary>
    /// No argument is checked; each value is stored as given, null included.
    /// </summary>
    public LoadFromGridOsmDataProcessor(Bounds2 loadBounds, Double gridSize, String gridDirectory, OsmReaderSettings osmReaderSettings, ITaskExecutionContext taskExecutionContext, IFileSystem fileSystem)
    {
      this.loadBounds = loadBounds;
      this.gridSize = gridSize;
      this.gridDirectory = gridDirectory;
      this.osmReaderSettings = osmReaderSettings;
      this.taskExecutionContext = taskExecutionContext;
      this.fileSystem = fileSystem;
    }

    #endregion

    #region Implementation of IOsmDataProcessor

    public Pipeline Process(Pipeline input)
    {
      throw new NotImplementedException();
    }

    #endregion
  }
}
