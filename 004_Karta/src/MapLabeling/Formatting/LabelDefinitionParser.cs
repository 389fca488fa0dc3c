using System.Collections.Generic;
using System.Globalization;
using Valtenor.Common.Parsing;

namespace Karta.MapLabeling.Formatting
{
	/// <summary>
	/// Recursive-descent parser of label definitions. The grammar:
	/// <code>
	/// LabelDefinition = { Part } EOF .
	/// Part            = tag | literal | FunctionCall .
	/// FunctionCall    = "@" name "(" [ Argument { "," Argument } ] ")" .
	/// Argument        = { Part } .
	/// </code>
	/// Syntax errors (1-based lines and columns) go to the errors handler; parsing stops at the
	/// first one.
	/// </summary>
	public class LabelDefinitionParser
	{
		public LabelDefinitionParser(LabelDefinitionParserScanner scanner, ParsingErrorsHandler errorsHandler)
		{
			this.scanner = scanner;
			this.errorsHandler = errorsHandler;
		}

		/// <summary>
		/// The definition parsed by <see cref="Parse"/> (null after a syntax error).
		/// </summary>
		public LabelDefinition ParsedLabelDefinition
		{
			get { return parsedLabelDefinition; }
		}

		public void Parse()
		{
			parsedLabelDefinition = null;
			tokens = scanner.ScanAll();
			index = 0;

			var definition = new LabelDefinition();
			if (!ParseParts(definition))
				return;

			if (Current.Kind != LabelDefinitionTokenKind.EndOfText)
			{
				Error(Current, "Unexpected '{0}'", Current.Value);
				return;
			}

			parsedLabelDefinition = definition;
		}

		/// <summary>
		/// Parses parts until a token that cannot start one; false after an error.
		/// </summary>
		private bool ParseParts(LabelDefinition definition)
		{
			while (true)
			{
				LabelDefinitionToken token = Current;
				switch (token.Kind)
				{
					case LabelDefinitionTokenKind.Tag:
						definition.Parts.Add(new TagReference(token.Value) { Line = token.Line - 1, Column = token.Column - 1 });
						index++;
						break;

					case LabelDefinitionTokenKind.Literal:
						definition.Parts.Add(new LiteralText(token.Value) { Line = token.Line - 1, Column = token.Column - 1 });
						index++;
						break;

					case LabelDefinitionTokenKind.Function:
						FunctionCall call = ParseFunctionCall();
						if (call == null)
							return false;
						definition.Parts.Add(call);
						break;

					case LabelDefinitionTokenKind.Invalid:
						if (token.Value == "\"" || token.Value == "'")
							Error(token, "Literal text is not closed with {0}", token.Value);
						else
							Error(token, "Invalid character '{0}'", token.Value);
						return false;

					default:
						return true;
				}
			}
		}

		private FunctionCall ParseFunctionCall()
		{
			LabelDefinitionToken nameToken = Current;
			var call = new FunctionCall(nameToken.Value) { Line = nameToken.Line - 1, Column = nameToken.Column - 1 };
			index++;

			if (Current.Kind != LabelDefinitionTokenKind.OpenParenthesis)
			{
				Error(Current, "'(' expected after '@{0}'", nameToken.Value);
				return null;
			}
			index++;

			// "@f()" has no arguments; otherwise every comma starts another one.
			if (Current.Kind == LabelDefinitionTokenKind.CloseParenthesis)
			{
				index++;
				return call;
			}

			while (true)
			{
				var argument = new LabelDefinition();
				if (!ParseParts(argument))
					return null;
				call.Arguments.Add(new FunctionArgument(argument));

				if (Current.Kind == LabelDefinitionTokenKind.Comma)
				{
					index++;
					continue;
				}

				if (Current.Kind == LabelDefinitionTokenKind.CloseParenthesis)
				{
					index++;
					return call;
				}

				if (Current.Kind == LabelDefinitionTokenKind.EndOfText)
					Error(Current, "')' expected to close '@{0}'", nameToken.Value);
				else
					Error(Current, "Unexpected '{0}'", Current.Value);
				return null;
			}
		}

		private LabelDefinitionToken Current
		{
			get { return tokens[index]; }
		}

		private void Error(LabelDefinitionToken token, string format, params object[] args)
		{
			errorsHandler.SemErr(token.Line, token.Column, string.Format(CultureInfo.InvariantCulture, format, args));
		}

		#region Private fields

		private readonly LabelDefinitionParserScanner scanner;
		private readonly ParsingErrorsHandler errorsHandler;
		private LabelDefinition parsedLabelDefinition;
		private IList<LabelDefinitionToken> tokens;
		private int index;

		#endregion
	}
}
