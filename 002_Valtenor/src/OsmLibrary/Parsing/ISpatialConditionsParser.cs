using Valtenor.Common.Parsing;
using Valtenor.OsmLibrary.Specifications;

namespace Valtenor.OsmLibrary.Parsing
{
  /// <summary>
  /// Parser of a spatial condition text, for example "highway=primary AND NOT tunnel".
  /// </summary>
  public interface ISpatialConditionsParser : IParser<ISpatialCondition>
  {
  }
}
