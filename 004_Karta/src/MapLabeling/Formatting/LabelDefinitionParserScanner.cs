using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Karta.MapLabeling.Formatting
{
	/// <summary>
	/// Splits a label definition text (read from a UTF-8 stream) into tokens: tag names (letters,
	/// digits and '_', ':', '-', '.'), quoted literal texts, '@' function names, '(' ')' ','.
	/// White space between tokens is skipped. Lines and columns count from 1.
	/// </summary>
	public class LabelDefinitionParserScanner
	{
		public LabelDefinitionParserScanner(Stream stream)
		{
			using (var reader = new StreamReader(stream, Encoding.UTF8))
				text = reader.ReadToEnd();
		}

		/// <summary>
		/// Scans the next token; at the end of the text, returns an end-of-text token (again on
		/// each further call).
		/// </summary>
		private LabelDefinitionToken Scan()
		{
			while (pos < text.Length && char.IsWhiteSpace(text[pos]))
				Advance();

			int line = this.line, column = this.column;
			if (pos >= text.Length)
				return new LabelDefinitionToken(LabelDefinitionTokenKind.EndOfText, null, line, column);

			char c = text[pos];
			switch (c)
			{
				case '(':
					Advance();
					return new LabelDefinitionToken(LabelDefinitionTokenKind.OpenParenthesis, "(", line, column);
				case ')':
					Advance();
					return new LabelDefinitionToken(LabelDefinitionTokenKind.CloseParenthesis, ")", line, column);
				case ',':
					Advance();
					return new LabelDefinitionToken(LabelDefinitionTokenKind.Comma, ",", line, column);
				case '"':
				case '\'':
					return ScanLiteral(line, column);
				case '@':
					Advance();
					string functionName = ScanWhile(IsFunctionNameChar);
					if (functionName.Length == 0)
						return new LabelDefinitionToken(LabelDefinitionTokenKind.Invalid, "@", line, column);
					return new LabelDefinitionToken(LabelDefinitionTokenKind.Function, functionName, line, column);
			}

			if (IsTagChar(c))
				return new LabelDefinitionToken(LabelDefinitionTokenKind.Tag, ScanWhile(IsTagChar), line, column);

			Advance();
			return new LabelDefinitionToken(LabelDefinitionTokenKind.Invalid, c.ToString(), line, column);
		}

		/// <summary>
		/// All tokens up to and including the end-of-text token.
		/// </summary>
		public IList<LabelDefinitionToken> ScanAll()
		{
			var tokens = new List<LabelDefinitionToken>();
			LabelDefinitionToken token;
			do
			{
				token = Scan();
				tokens.Add(token);
			}
			while (token.Kind != LabelDefinitionTokenKind.EndOfText);
			return tokens;
		}

		private LabelDefinitionToken ScanLiteral(int line, int column)
		{
			char quote = text[pos];
			Advance();
			var literal = new StringBuilder();
			while (pos < text.Length)
			{
				char c = text[pos];
				Advance();
				if (c == quote)
					return new LabelDefinitionToken(LabelDefinitionTokenKind.Literal, literal.ToString(), line, column);

				if (c == '\\' && pos < text.Length)
				{
					char escaped = text[pos];
					Advance();
					literal.Append(escaped == 'n' ? '\n' : escaped);
				}
				else
					literal.Append(c);
			}

			// The text ended inside the literal.
			return new LabelDefinitionToken(LabelDefinitionTokenKind.Invalid, quote.ToString(), line, column);
		}

		private string ScanWhile(System.Func<char, bool> predicate)
		{
			int start = pos;
			while (pos < text.Length && predicate(text[pos]))
				Advance();
			return text.Substring(start, pos - start);
		}

		private void Advance()
		{
			if (text[pos] == '\n')
			{
				line++;
				column = 1;
			}
			else
				column++;
			pos++;
		}

		private static bool IsTagChar(char c)
		{
			return char.IsLetterOrDigit(c) || c == '_' || c == ':' || c == '-' || c == '.';
		}

		private static bool IsFunctionNameChar(char c)
		{
			return char.IsLetterOrDigit(c) || c == '_';
		}

		#region Private fields

		private readonly string text;
		private int pos;
		private int line = 1;
		private int column = 1;

		#endregion
	}
}
