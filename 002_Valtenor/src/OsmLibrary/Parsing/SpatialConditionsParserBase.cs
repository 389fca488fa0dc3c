/*
 * Provides the shared token cursor, error reporting and condition-grammar rules for the
 * hand-written condition and specification parsers. A subclass first calls ScanTokens to fill the
 * token list and reset the cursor. It then calls ParseCondition or its own rules inside a try
 * block that catches ParsingException. Each rule peeks with IsNext, consumes with Advance or
 * Expect, and builds condition objects bottom-up: OR binds loosest, then AND, then NOT. Fail
 * records the position and message in the errors handler before throwing, so the first error stops
 * the parse and the handler already holds the report.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Valtenor.Common.Parsing;
using Valtenor.OsmLibrary.Specifications;
using Valtenor.OsmLibrary.Specifications.SpatialFunctions;

namespace Valtenor.OsmLibrary.Parsing
{
  /// <summary>
  /// Hand-written recursive-descent parser of the condition grammar over the tokens of
  /// <see cref="SpatialConditionsScanner"/>:
  /// <code>
  /// Condition := AndTerm { OR AndTerm }
  /// AndTerm   := NotTerm { AND NotTerm }
  /// NotTerm   := NOT NotTerm | Primary
  /// Primary   := "(" Condition ")"
  ///            | FunctionName [ "(" [ Value { "," Value } ] ")" ] [ Operator Value ]
  ///            | Key [ ("=" | "!=") Value | ("&lt;" | "&lt;=" | "&gt;" | "&gt;=") Number ]
  /// Key       := Word | QuotedText
  /// Value     := Word | QuotedText | ("+" | "-") Word
  /// </code>
  /// Errors go to the <see cref="ParsingErrorsHandler"/> with lines and columns counted from 1,
  /// as a Coco/R parser reports them; the first error ends the parse.
  /// </summary>
  public abstract class SpatialConditionsParserBase
  {
    private readonly ParsingErrorsHandler errorsHandler;
    /// <summary>
    /// The token list and tokenIndex are the cursor state shared by every rule. Each call to
    /// ScanTokens replaces the list and rewinds the index.
    /// </summary>
    private IList<Token> tokens = new List<Token>();
    private int tokenIndex;

    protected SpatialConditionsParserBase(ParsingErrorsHandler errorsHandler)
    {
      if (errorsHandler == null)
        throw new ArgumentNullException("errorsHandler");
      this.errorsHandler = errorsHandler;
    }

    protected ParsingErrorsHandler ErrorsHandler
    {
      get { return errorsHandler; }
    }

    /// <summary>
    /// Scans the text with the scanner and keeps the tokens for parsing. Scanner errors are
    /// reported to the errors handler.
    /// </summary>
    /// <returns>False if the scanner reported an error.</returns>
    protected Boolean ScanTokens(ScannerBase scanner, String text)
    {
      // The scanner reports into a throwaway ParsingResult. Only its events are read here, and
      // they are forwarded to the errors handler.
      var scanningResult = new ParsingResult<Object>(text);
      tokens = new List<Token>(scanner.Scan(text, scanningResult));
      tokenIndex = 0;
      var scannedWithoutErrors = true;
      foreach (var scanningEvent in scanningResult.Events)
      {
        if (scanningEvent.Severity == ParsingEventSeverity.Error)
        {
          errorsHandler.SemErr(scanningEvent.Line + 1, scanningEvent.Col + 1, scanningEvent.ErrorMessage);
          scannedWithoutErrors = false;
        }
        else
          errorsHandler.Warning(scanningEvent.Line + 1, scanningEvent.Col + 1, scanningEvent.ErrorMessage);
      }
      return scannedWithoutErrors;
    }

    protected Boolean IsAtEnd
    {
      get { return tokenIndex >= tokens.Count; }
    }

    protected Boolean IsNext(String kind)
    {
      return IsNext(kind, 0);
    }

    /// <summary>
    /// An index past the end yields false instead of throwing, so two-token lookahead checks work
    /// at the end of the text.
    /// </summary>
    protected Boolean IsNext(String kind, Int32 lookAhead)
    {
      var index = tokenIndex + lookAhead;
      return (index < tokens.Count) && (tokens[index].Kind == kind);
    }

    /// <summary>
    /// At the end Fail throws, so the indexing below runs only when a token remains.
    /// </summary>
    protected Token Advance()
    {
      if (IsAtEnd)
        Fail("Unexpected end of text");
      return tokens[tokenIndex++];
    }

    protected Token Expect(String kind, String description)
    {
      if (!IsNext(kind))
        Fail(String.Format(CultureInfo.InvariantCulture, "{0} expected", description));
      return Advance();
    }

    /// <summary>
    /// Reports an error at the current token (or after the last one) and ends the parse.
    /// </summary>
    protected void Fail(String message)
    {
      TextPosition position;
      if (tokenIndex < tokens.Count)
      {
        var token = tokens[tokenIndex];
        position = token.TextPosition;
        // The message shows the token's value, or its kind when the value is null. For example:
        // "')' expected (found ',')".
        message = String.Format(CultureInfo.InvariantCulture, "{0} (found '{1}')", message, token.Value ?? token.Kind);
      }
      else if (tokens.Count > 0)
        position = tokens[tokens.Count - 1].TextPosition;
      else
        position = new TextPosition(0, 0);
      errorsHandler.SemErr(position.Line + 1, position.Column + 1, message);
      // The exception carries no text. Callers catch it and rely on the handler's record.
      throw new ParsingException();
    }

    protected ISpatialCondition ParseCondition()
    {
      // For example, "a OR b AND c" becomes Or[a, And[b, c]], because each OR operand is a whole
      // AND term. A single term is returned unwrapped rather than as a one-item OrCondition.
      var terms = new List<ISpatialCondition> {ParseAndTerm()};
      while (IsNext(SpatialConditionsScanner.TokenOr))
      {
        Advance();
        terms.Add(ParseAndTerm());
      }
      return terms.Count == 1 ? terms[0] : new OrCondition(terms);
    }

    private ISpatialCondition ParseAndTerm()
    {
      var terms = new List<ISpatialCondition> {ParseNotTerm()};
      while (IsNext(SpatialConditionsScanner.TokenAnd))
      {
        Advance();
        terms.Add(ParseNotTerm());
      }
      return terms.Count == 1 ? terms[0] : new AndCondition(terms);
    }

    private ISpatialCondition ParseNotTerm()
    {
      if (IsNext(SpatialConditionsScanner.TokenNot))
      {
        Advance();
        // The recursion lets NOT repeat, so NOT NOT x becomes Not(Not(x)). Because NOT covers only
        // one primary, "NOT a AND b" is And[Not(a), b].
        return new NotCondition(ParseNotTerm());
      }
      return ParsePrimary();
    }

    private ISpatialCondition ParsePrimary()
    {
      if (IsNext(SpatialConditionsScanner.TokenParenthesisOpen))
      {
        Advance();
        // Inside parentheses the grammar restarts at the loosest level, so "(a OR b) AND c" groups
        // the OR first.
        var condition = ParseCondition();
        Expect(SpatialConditionsScanner.TokenParenthesisClose, "')'");
        return condition;
      }
      if (IsNext(SpatialConditionsScanner.TokenFunctionName))
        return ParseFunctionCall();
      if (IsNext(SpatialConditionsScanner.TokenWord) || IsNext(SpatialConditionsScanner.TokenQuotedText))
        return ParseTagCondition();
      Fail("Condition expected");
      // Not reached, because Fail always throws. The return only satisfies the compiler.
      return null;
    }

    private ISpatialCondition ParseTagCondition()
    {
      var key = (String) Advance().Value;
      if (IsNext(SpatialConditionsScanner.TokenEqualityOperator))
      {
        var equalityOperator = (String) Advance().Value;
        // "!=" sets the negation flag, and "=" leaves it false.
        return new TagValueCondition(key, ParseValue(), equalityOperator == "!=");
      }
      if (IsNext(SpatialConditionsScanner.TokenComparisonOperator))
      {
        var comparisonOperator = (String) Advance().Value;
        // Ordering operators need a numeric value. For example, "width >= 2.5" yields 2.5, while
        // "width > wide" fails with "Number expected".
        return new TagComparisonCondition(key, comparisonOperator, ParseNumber());
      }
      return new TagExistsCondition(key);
    }

    private ISpatialCondition ParseFunctionCall()
    {
      var functionToken = Advance();
      var functionName = (String) functionToken.Value;
      if (functionName.Length == 0)
      {
        // Stepping back makes Fail report at the function token itself and quote it, instead of
        // pointing at whatever follows it.
        tokenIndex--;
        Fail("Function name expected after '@'");
      }
      var arguments = new List<FunctionArgument>();
      if (IsNext(SpatialConditionsScanner.TokenParenthesisOpen))
      {
        Advance();
        // Empty parentheses give zero arguments. A trailing comma fails in ParseValue with "Value
        // expected".
        if (!IsNext(SpatialConditionsScanner.TokenParenthesisClose))
        {
          arguments.Add(new FunctionArgument(ParseValue()));
          while (IsNext(SpatialConditionsScanner.TokenComma))
          {
            Advance();
            arguments.Add(new FunctionArgument(ParseValue()));
          }
        }
        Expect(SpatialConditionsScanner.TokenParenthesisClose, "')'");
      }
      var condition = new FunctionCondition(functionName, arguments, functionToken.TextPosition);
      if (IsNext(SpatialConditionsScanner.TokenEqualityOperator) || IsNext(SpatialConditionsScanner.TokenComparisonOperator))
      {
        var comparisonOperator = (String) Advance().Value;
        // For "=" and "!=" the value text is kept as written. Ordering operators get a normalized
        // number text.
        condition.SetComparison(comparisonOperator, ConditionValueComparisonText(comparisonOperator));
      }
      return condition;
    }

    private String ConditionValueComparisonText(String comparisonOperator)
    {
      if (comparisonOperator == "=" || comparisonOperator == "!=")
        return ParseValue();
      // The number is parsed and printed back with "R". For example, "+5" becomes "5" and "1e3"
      // becomes "1000".
      return ParseNumber().ToString("R", CultureInfo.InvariantCulture);
    }

    private String ParseValue()
    {
      if (IsNext(SpatialConditionsScanner.TokenWord) || IsNext(SpatialConditionsScanner.TokenQuotedText))
        return (String) Advance().Value;
      if (IsNext(SpatialConditionsScanner.TokenMinus) || IsNext(SpatialConditionsScanner.TokenPlus))
      {
        var sign = (String) Advance().Value;
        var word = Expect(SpatialConditionsScanner.TokenWord, "Number");
        // A "+" sign is dropped and a "-" sign is prefixed, so the tokens "-" and "3" give "-3".
        // The sign must be followed by a word token, so a quoted text after it fails with "Number
        // expected".
        return sign == "-" ? "-" + word.Value : (String) word.Value;
      }
      Fail("Value expected");
      return null;
    }

    private Double ParseNumber()
    {
      // Remembering the start lets a failed number be reported at its first token, which is the
      // sign if there is one, rather than at the token after it.
      var numberStart = tokenIndex;
      var text = ParseValue();
      Double number;
      // NumberStyles.Float accepts a leading sign, a decimal point and an exponent, such as "2.5"
      // or "-1e3". It does not accept thousands separators.
      if (!Double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
      {
        tokenIndex = numberStart;
        Fail("Number expected");
      }
      return number;
    }
  }
}
