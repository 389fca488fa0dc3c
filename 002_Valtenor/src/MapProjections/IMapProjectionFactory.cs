using Valtenor.Common.Misc;

namespace Valtenor.MapProjections
{
  /// <summary>
  /// Creates the map projection system for an SRID; projections are handed back through Destroy.
  /// </summary>
  public interface IMapProjectionFactory : IFactory
  {
    IMapProjectionSystem CreateProjection(int srid);
  }
}
