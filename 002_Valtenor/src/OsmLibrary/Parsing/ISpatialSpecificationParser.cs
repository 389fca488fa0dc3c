using Valtenor.Common.Parsing;
using Valtenor.OsmLibrary.Specifications;

namespace Valtenor.OsmLibrary.Parsing
{
  /// <summary>
  /// Parser of a feature specification text, for example "area[landuse=forest OR natural=wood]".
  /// </summary>
  public interface ISpatialSpecificationParser : IParser<ISpatialSpecification>
  {
  }
}
