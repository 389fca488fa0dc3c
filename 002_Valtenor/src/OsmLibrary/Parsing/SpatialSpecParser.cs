using System;
using System.Collections.Generic;
using Valtenor.Common.Parsing;
using Valtenor.OsmLibrary.Specifications;

namespace Valtenor.OsmLibrary.Parsing
{
  /// <summary>
  /// Hand-written parser of specification texts, used where a Coco/R parser would be:
  /// <code>
  /// Specification := Item { "," Item }             (more than one item: a composite)
  /// Item          := Bracketed | Condition
  /// Bracketed     := [ Target ] "[" [ Condition ] "]" [ Bracketed ]   (the last one is the child)
  /// </code>
  /// Target is a word (stored in lower case); an empty "[]" is a tautology. The condition grammar
  /// is the one of <see cref="SpatialConditionsParserBase"/>.
  /// </summary>
  public class SpatialSpecParser : SpatialConditionsParserBase
  {
    private readonly SpatialSpecParserScanner scanner;
    private ISpatialSpecification parsedSpecification;

    public SpatialSpecParser(SpatialSpecParserScanner scanner, ParsingErrorsHandler errorsHandler)
      : base(errorsHandler)
    {
      if (scanner == null)
        throw new ArgumentNullException("scanner");
      this.scanner = scanner;
    }

    /// <summary>
    /// The specification, or null if the text did not parse.
    /// </summary>
    public ISpatialSpecification ParsedSpecification
    {
      get { return parsedSpecification; }
    }

    public void Parse()
    {
      parsedSpecification = null;
      if (!ScanTokens(scanner, scanner.Text))
        return;
      try
      {
        var items = new List<ISpatialSpecification> {ParseItem()};
        while (IsNext(SpatialConditionsScanner.TokenComma))
        {
          Advance();
          items.Add(ParseItem());
        }
        if (!IsAtEnd)
          Fail("End of specification expected");
        if (items.Count == 1)
          parsedSpecification = items[0];
        else
        {
          var composite = new CompositeSpecification();
          foreach (var item in items)
            composite.Specifications.Add(item);
          parsedSpecification = composite;
        }
      }
      catch (ParsingException)
      {
        // the error is already in the errors handler
      }
    }

    private Boolean IsBracketedNext()
    {
      return IsNext(SpatialSpecParserScanner.TokenBracketOpen)
             || (IsNext(SpatialConditionsScanner.TokenWord) && IsNext(SpatialSpecParserScanner.TokenBracketOpen, 1));
    }

    private ISpatialSpecification ParseItem()
    {
      if (IsBracketedNext())
        return ParseBracketed();
      return new Specification(ParseCondition());
    }

    private Specification ParseBracketed()
    {
      String target = null;
      if (IsNext(SpatialConditionsScanner.TokenWord))
        target = ((String) Advance().Value).ToLowerInvariant();
      Expect(SpatialSpecParserScanner.TokenBracketOpen, "'['");
      ISpatialCondition condition;
      if (IsNext(SpatialSpecParserScanner.TokenBracketClose))
        condition = new TautologyCondition();
      else
        condition = ParseCondition();
      Expect(SpatialSpecParserScanner.TokenBracketClose, "']'");
      var specification = new Specification(condition, target);
      if (IsBracketedNext())
        specification.ChildSpecification = ParseBracketed();
      return specification;
    }
  }
}
