using Valtenor.Common.Misc;

namespace Valtenor.OsmLibrary.OsmProcessing
{
  /// <summary>
  /// The container-implemented factory of <see cref="IOsmDataProcessor"/> steps; Destroy releases a
  /// step when the pipeline is done with it.
  /// </summary>
  public interface IOsmDataProcessorFactory : IFactory
  {
  }
}
