using System.Globalization;

namespace Karta.MapLabeling.Formatting
{
	/// <summary>
	/// A token of a label definition text, with its 1-based line and column.
	/// </summary>
	public class LabelDefinitionToken
	{
		public LabelDefinitionToken(LabelDefinitionTokenKind kind, string value, int line, int column)
		{
			Kind = kind;
			Value = value;
			Line = line;
			Column = column;
		}

		public LabelDefinitionTokenKind Kind { get; private set; }

		/// <summary>
		/// The tag name, the literal text (unescaped), the function name (without '@'), or the
		/// character of a symbol or of an invalid token.
		/// </summary>
		public string Value { get; private set; }

		public int Line { get; private set; }

		public int Column { get; private set; }

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "{0} '{1}' ({2}:{3})", Kind, Value, Line, Column);
		}
	}
}
