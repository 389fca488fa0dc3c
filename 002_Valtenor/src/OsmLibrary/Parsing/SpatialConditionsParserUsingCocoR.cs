using System;
using System.Collections.Generic;
using Valtenor.Common.Parsing;
using Valtenor.OsmLibrary.Specifications;
using Valtenor.OsmLibrary.Specifications.SpatialFunctions;

namespace Valtenor.OsmLibrary.Parsing
{
  /// <summary>
  /// The <see cref="ISpatialConditionsParser"/> used by the rendering rules: parses with
  /// <see cref="SpatialConditionsParser"/> and validates the functions against the registry.
  /// </summary>
  public class SpatialConditionsParserUsingCocoR : ISpatialConditionsParser
  {
    private readonly ISpatialConditionFunctionsRegistry spatialConditionFunctionsRegistry;
    private ISpatialCondition condition;

    public SpatialConditionsParserUsingCocoR(ISpatialConditionFunctionsRegistry spatialConditionFunctionsRegistry)
    {
      this.spatialConditionFunctionsRegistry = spatialConditionFunctionsRegistry;
    }

    public ISpatialCondition Value
    {
      get { return condition; }
    }

    /// <summary>
    /// Blank text parses to a tautology. Like the specification parser, a condition that parsed but
    /// fails validation stays in Value while Parse returns false.
    /// </summary>
    public Boolean Parse(String text, ParsingContext parsingContext)
    {
      condition = null;
      if (text.Trim().Length == 0)
      {
        condition = new TautologyCondition();
        return true;
      }
      var errorsHandler = new ParsingErrorsHandler();
      var parser = new SpatialConditionsParser(text, errorsHandler);
      parser.Parse();
      if (!errorsHandler.HasAnyErrors)
      {
        condition = parser.ParsedCondition;
        var validationErrors = new List<ParsingError>();
        condition.Validate(new SpatialConditionEvaluationContext(spatialConditionFunctionsRegistry), validationErrors);
        foreach (var validationError in validationErrors)
        {
          validationError.AdjustAsLinesAndColsStartingFrom1();
          errorsHandler.Errors.Add(validationError);
        }
      }
      if (errorsHandler.HasAnyErrors)
        parsingContext.AddErrors(errorsHandler.Errors);
      return !errorsHandler.HasAnyErrors;
    }
  }
}
