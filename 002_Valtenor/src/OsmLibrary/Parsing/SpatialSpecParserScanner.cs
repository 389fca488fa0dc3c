using System;
using System.IO;
using System.Text;

namespace Valtenor.OsmLibrary.Parsing
{
  /// <summary>
  /// Scanner of specification texts: the condition tokens of <see cref="SpatialConditionsScanner"/>
  /// plus the '[' and ']' that enclose the condition of a target ("way[highway]").
  /// </summary>
  public class SpatialSpecParserScanner : SpatialConditionsScanner
  {
    public const string TokenBracketOpen = "[";
    public const string TokenBracketClose = "]";

    private readonly String text;

    /// <summary>
    /// Reads the whole (UTF-8) stream as the text to scan.
    /// </summary>
    public SpatialSpecParserScanner(Stream stream)
      : base(false)
    {
      if (stream == null)
        throw new ArgumentNullException("stream");
      using (var reader = new StreamReader(stream, Encoding.UTF8))
        text = reader.ReadToEnd();
      AddOperation('[').AddAction(TokenBracketOpen);
      AddOperation(']').AddAction(TokenBracketClose);
    }

    public String Text
    {
      get { return text; }
    }
  }
}
