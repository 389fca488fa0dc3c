using System;
using Valtenor.Common.Parsing;
using Valtenor.OsmLibrary.Specifications;

namespace Valtenor.OsmLibrary.Parsing
{
  /// <summary>
  /// Parses a whole text as one condition (the grammar of <see cref="SpatialConditionsParserBase"/>).
  /// </summary>
  public class SpatialConditionsParser : SpatialConditionsParserBase
  {
    private readonly String text;
    private ISpatialCondition parsedCondition;

    public SpatialConditionsParser(String text, ParsingErrorsHandler errorsHandler)
      : base(errorsHandler)
    {
      this.text = text;
    }

    /// <summary>
    /// The condition, or null if the text did not parse.
    /// </summary>
    public ISpatialCondition ParsedCondition
    {
      get { return parsedCondition; }
    }

    public void Parse()
    {
      parsedCondition = null;
      if (!ScanTokens(new SpatialConditionsScanner(false), text))
        return;
      try
      {
        var condition = ParseCondition();
        if (!IsAtEnd)
          Fail("End of condition expected");
        parsedCondition = condition;
      }
      catch (ParsingException)
      {
        // the error is already in the errors handler
      }
    }
  }
}
