/*
 * Splits spatial condition text into tokens for a parser built on ScannerBase. The constructor
 * maps characters to actions. Parentheses, comma, plus and minus each become a one-character
 * token, and quotes, '@', '<', '>', '=', '!' and word characters start the scanner methods below.
 * Whitespace is registered with no action. When isInsideSpecification is set, ']' stops scanning,
 * so the condition can sit inside a bracketed specification. Each scanner method bookmarks the
 * start, moves the reader just past its token and builds the token from the bookmark. On bad input
 * it adds an event to the reader's ParsingResult and returns null instead of a token.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using Valtenor.Common.Parsing;

namespace Valtenor.OsmLibrary.Parsing
{
  public class SpatialConditionsScanner : ScannerBase
  {
    /// <summary>
    /// The three reserved-word constants are both the word's text and the token kind, which lets
    /// LookForReservedWord use the uppercased text as the kind directly.
    /// </summary>
    public const string TokenAnd = "AND";
    public const string TokenComma = ",";
    public const string TokenComparisonOperator = "ComparisonOperator";
    public const string TokenEqualityOperator = "EqualityOperator";
    public const string TokenFunctionName = "FunctionName";
    public const string TokenMinus = "-";
    public const string TokenNot = "NOT";
    public const string TokenOr = "OR";
    public const string TokenParenthesisClose = ")";
    public const string TokenParenthesisOpen = "(";
    public const string TokenPlus = "+";
    public const string TokenQuotedText = "QuotedText";
    public const string TokenWord = "Word";
    private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(SpatialConditionsScanner));

    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    private readonly Boolean isInsideSpecification;

    public SpatialConditionsScanner(Boolean isInsideSpecification)
    {
      this.isInsideSpecification = isInsideSpecification;
      AddOperation('(').AddAction(TokenParenthesisOpen);
      AddOperation(')').AddAction(TokenParenthesisClose);
      AddOperation('"').AddAction(ScanQuotedText);
      AddOperation('@').AddAction(ScanFunctionName);
      AddOperation(',').AddAction(TokenComma);
      AddOperation('<').AddAction(ScanComparisonOperator);
      AddOperation('>').AddAction(ScanComparisonOperator);
      AddOperation('=').AddAction(ScanEqualityOperator);
      AddOperation('!').AddAction(ScanEqualityOperator);
      AddOperation('+').AddAction(TokenPlus);
      AddOperation('-').AddAction(TokenMinus);
      if (isInsideSpecification)
        AddOperation(']').ParsingShouldStop();
      AddOperation(IsWordChar).AddAction(ScanWord);
      AddOperation((r => r.IsWhiteSpace));
    }

    /// <summary>
    /// "&lt;", "&lt;=", "&gt;" and "&gt;=" all share the kind TokenComparisonOperator; the token
    /// text built from the bookmark tells them apart. For "&lt;=5", both characters are consumed
    /// and the reader stops on '5'.
    /// </summary>
    private static Token ScanComparisonOperator(ScannerTextReader reader)
    {
      if (log.IsDebugEnabled)
        log.Debug("ScanComparisonOperator");
      reader.Bookmark();
      if (reader.CurrentChar == '<')
      {
        reader.MoveNext();
        if (reader.CurrentChar == '=')
        {
          reader.MoveNext();
          return reader.CreateTokenFromBookmark(TokenComparisonOperator);
        }
        return reader.CreateTokenFromBookmark(TokenComparisonOperator);
      }
      if (reader.CurrentChar == '>')
      {
        reader.MoveNext();
        if (reader.CurrentChar == '=')
        {
          reader.MoveNext();
          return reader.CreateTokenFromBookmark(TokenComparisonOperator);
        }
        return reader.CreateTokenFromBookmark(TokenComparisonOperator);
      }
      // Reached only if the method is entered on a character other than '<' or '>'.
      reader.ParsingResult.AddUnexpectedCharacterEvent(reader.CurrentChar, reader);
      return null;
    }

    /// <summary>
    /// Accepts "=" and "!=". For "==" only the first '=' is consumed, and the second starts another
    /// token.
    /// </summary>
    private static Token ScanEqualityOperator(ScannerTextReader reader)
    {
      if (log.IsDebugEnabled)
        log.Debug("ScanEqualityOperator");
      reader.Bookmark();
      var currentChar = reader.CurrentChar;
      if (currentChar == '=')
      {
        reader.MoveNext();
        return reader.CreateTokenFromBookmark(TokenEqualityOperator);
      }
      if (currentChar == '!')
      {
        reader.MoveNext();
        currentChar = reader.CurrentChar;
        if (currentChar == '=')
        {
          reader.MoveNext();
          return reader.CreateTokenFromBookmark(TokenEqualityOperator);
        }
      }
      // For "!x", the reader has already moved past '!', so the error names 'x', the character
      // that follows it.
      reader.ParsingResult.AddUnexpectedCharacterEvent(currentChar, reader);
      return null;
    }

    /// <summary>
    /// Takes the longest run of word characters, so "name:en=x" yields the word "name:en" and
    /// leaves the reader on '='.
    /// </summary>
    private static Token ScanWord(ScannerTextReader reader)
    {
      if (log.IsDebugEnabled)
        log.Debug("ScanWord");
      reader.Bookmark();
      reader.SkipUntil(r => !IsWordChar(r));
      var token = reader.CreateTokenFromBookmark(TokenWord);
      LookForReservedWord(token);
      return token;
    }

    /// <summary>
    /// Compared without regard to case, so "and", "And" and "AND" all get kind "AND". Their value
    /// is cleared because the kind alone carries the meaning.
    /// </summary>
    private static void LookForReservedWord(Token wordToken)
    {
      var wordChars = ((String) wordToken.Value).ToUpperInvariant();
      if ((wordChars == TokenNot) || (wordChars == TokenAnd) || (wordChars == TokenOr))
      {
        wordToken.Kind = wordChars;
        wordToken.Value = null;
      }
    }

    private static Token ScanFunctionName(ScannerTextReader reader)
    {
      if (log.IsDebugEnabled)
        log.Debug("ScanFunctionName");
      var functionName = new StringBuilder();
      reader.Bookmark();
      while (reader.HasNext)
      {
        if (!Char.IsLetterOrDigit(reader.Peek()))
          break;
        reader.MoveNext();
        functionName.Append(reader.CurrentChar);
      }
      reader.MoveNext();
      return reader.CreateTokenFromBookmark(TokenFunctionName, functionName.ToString());
    }

    /// <summary>
    /// The first MoveNext skips the opening quote before bookmarking, so the token text leaves out
    /// both quotes. The text ends at the next '"'. Without one, a missing '"' event is added and
    /// null is returned.
    /// </summary>
    private static Token ScanQuotedText(ScannerTextReader reader)
    {
      if (log.IsDebugEnabled)
        log.Debug("ScanQuotedText");
      reader.MoveNext();
      reader.Bookmark();
      if (!reader.SkipUntil(r => (r.CurrentChar == '"')))
      {
        reader.ParsingResult.AddCharacterExpectedEvent('"', reader);
        return null;
      }
      var returnToken = reader.CreateTokenFromBookmark(TokenQuotedText);
      // Steps past the closing quote, so scanning goes on after it.
      reader.MoveNext();
      return returnToken;
    }

    /// <summary>
    /// Besides letters and digits, '_', '.', ':', '*', '/' and '?' count, so text such as
    /// "addr:street", "3.5" or "*" scans as a single word.
    /// </summary>
    private static Boolean IsWordChar(ScannerTextReader r)
    {
      return (Char.IsLetterOrDigit(r.CurrentChar)) || (r.CurrentChar == '_') || (r.CurrentChar == '.') || (r.CurrentChar == ':') ||
             (r.CurrentChar == '*') || (r.CurrentChar == '/') || (r.CurrentChar == '?');
    }
  }
}
