using Valtenor.Common.Misc;

namespace Valtenor.OsmLibrary.OsmProcessing
{
  /// <summary>
  /// One step of OSM data processing. The pipeline carries the data under "OsmDatabases" (a list of
  /// <see cref="InMemoryOsmDatabase"/>) and, after a grid split, "GridSize".
  /// </summary>
  public interface IOsmDataProcessor
  {
    /// <summary>
    /// Processes the pipeline's data and returns the pipeline for the next step.
    /// </summary>
    Pipeline Process(Pipeline input);
  }
}
