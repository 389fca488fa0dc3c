/*
 * Sets the pipeline's "OsmDatabases" to a one-element array holding the database given at
 * construction, so each call hands out that same instance on a clone of the input.
 */
using Valtenor.Common.Misc;

namespace Valtenor.OsmLibrary.OsmProcessing
{
  public class LoadFromMemoryOsmDataProcessor : IOsmDataProcessor
  {
    private readonly InMemoryOsmDatabase osmData;

    public LoadFromMemoryOsmDataProcessor(InMemoryOsmDatabase osmData)
    {
      this.osmData = osmData;
    }

    #region Implementation of IOsmDataProcessor

    public Pipeline Process(Pipeline input)
    {
      var returnPipeline = (Pipeline)input.Clone();
      // An array implements IList<T>, so later processors that cast this parameter to
      // IList<InMemoryOsmDatabase> accept it.
      returnPipeline.SetParameter("OsmDatabases", new[] {osmData});
      return returnPipeline;
    }

    #endregion
  }
}
