/*
 * Parses spatial specification text into an ISpatialSpecification with the generated
 * SpatialSpecParser and its scanner, then checks the result against the registered spatial
 * condition functions. Text that is empty or all whitespace skips parsing and yields a
 * specification that always holds. Syntax and validation errors collect in one
 * ParsingErrorsHandler. If there are any, they are copied to the caller's ParsingContext and Parse
 * returns false. Value holds the last result and is reset to null at the start of each call. After
 * a syntax error it stays null, but after validation errors it keeps the parsed specification.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Valtenor.Common.Parsing;
using Valtenor.OsmLibrary.Specifications;
using Valtenor.OsmLibrary.Specifications.SpatialFunctions;

namespace Valtenor.OsmLibrary.Parsing
{
  public class SpatialSpecificationParserUsingCocoR : ISpatialSpecificationParser
  {
    private readonly ISpatialConditionFunctionsRegistry spatialConditionFunctionsRegistry;
    private ISpatialSpecification specification;

    #region Constructor

    public SpatialSpecificationParserUsingCocoR(ISpatialConditionFunctionsRegistry spatialConditionFunctionsRegistry)
    {
      this.spatialConditionFunctionsRegistry = spatialConditionFunctionsRegistry;
    }

    #endregion

    #region Implementation of ISpatialSpecificationParser

    public ISpatialSpecification Value
    {
      get { return specification; }
    }

    public Boolean Parse(String text, ParsingContext parsingContext)
    {
      specification = null;
      if (text.Trim().Length == 0)
      {
        specification = new Specification(new TautologyCondition());
        return true;
      }
      // The generated scanner reads from a byte stream, so the text is encoded as UTF-8 first.
      using (var byteStream = new MemoryStream(Encoding.UTF8.GetBytes(text)))
      {
        var sourceStream = new SpatialSpecParserScanner(byteStream);
        var errorsHandler = new ParsingErrorsHandler();
        var cocoR = new SpatialSpecParser(sourceStream, errorsHandler);
        cocoR.Parse();
        // Validation runs only on a specification that parsed without errors, and it adds any
        // problems to the same handler. The second HasAnyErrors check therefore covers both
        // stages.
        if (!errorsHandler.HasAnyErrors)
        {
          specification = cocoR.ParsedSpecification;
          ValidateSpecification(errorsHandler);
        }
        if (errorsHandler.HasAnyErrors)
          parsingContext.AddErrors(errorsHandler.Errors);
        return !errorsHandler.HasAnyErrors;
      }
    }

    #endregion

    /// <summary>
    /// Validation uses a fresh evaluation context built on the function registry. Each reported
    /// error goes through AdjustAsLinesAndColsStartingFrom1 before it joins the parser's errors.
    /// </summary>
    private void ValidateSpecification(ParsingErrorsHandler errorsHandler)
    {
      var validationErrors = new List<ParsingError>();
      ISpatialConditionEvaluationContext validationContext = new SpatialConditionEvaluationContext(spatialConditionFunctionsRegistry);
      specification.Validate(validationContext, validationErrors);
      foreach (var validationError in validationErrors)
      {
        validationError.AdjustAsLinesAndColsStartingFrom1();
        errorsHandler.Errors.Add(validationError);
      }
    }
  }
}
