/*
 * Parses a text shape definition into a ShapeDefinition made of commands. Commands are separated
 * by ';', and each is an id, a colon and comma-separated arguments; the id selects a Parse*Command
 * helper that throws FormatException on bad input. Each failure is recorded in the ParsingContext
 * and parsing continues with the next command, so one call reports every error. The result is
 * verified and optimized, stored in Value, and Parse returns false if any error or warning was
 * added since its marker.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Valtenor.Common.Parsing;
using Karta.Painting;
using Karta.RenderingRules;

namespace Karta.MapElements.ShapeDefinitions
{
	public class ShapeDefinitionParser : IShapeDefinitionParser
	{
		/// <summary>
		/// Holds the result of the last Parse call and is set even when that call reports errors.
		/// </summary>
		private ShapeDefinition shapeDefinition;

		public ShapeDefinition Value
		{
			get { return shapeDefinition; }
		}

		[SuppressMessage("Microsoft.Performance", "CA1820:TestForEmptyStringsUsingStringLength")]
		public bool Parse(string text, ParsingContext parsingContext)
		{
			ShapeDefinition definition = new ShapeDefinition();
			// Blank text is only a warning: Value becomes an empty definition and the call returns
			// true without the marker ever being cleared.
			if (text.Trim().Length == 0)
			{
				parsingContext.AddError(new ParsingError("Empty shape definition").MarkAsWarning(), true);
				shapeDefinition = definition;
				return true;
			}

			// Marks where this call's errors begin, which is what the final return value checks
			// against.
			parsingContext.ClearErrorsMarker();
			// Empty pieces, such as the one after a trailing ';', are skipped.
			foreach (string commandLine in text.Split(';'))
			{
				string cleanedCommandLine = commandLine.Trim();
				if (cleanedCommandLine.Length == 0)
				{
					continue;
				}

				string commandId;
				string commandArgs;
				ExtractCommandIdAndArgs(cleanedCommandLine, out commandId, out commandArgs);

				// Catching per command lets the rest of the text still parse; a bad command only
				// adds an error and is left out of the definition.
				try
				{
					IShapeDefinitionCommand command = null;
					switch (commandId)
					{
						// Ids are case-sensitive; each has a lower- and an upper-case form, the
						// upper-case one being what ShapeDefinitionWriter writes.
						case "a":
						case "A":
							command = ParseArcCommand(commandArgs);
							break;
						case "f":
						case "F":
							command = ParseFillColorCommand(commandArgs);
							break;
						case "l":
						case "L":
						// An empty id comes from text such as ':10,20' and is treated as line-to.
						case "":
							command = ParseLineToCommand(commandArgs);
							break;
						case "m":
						case "M":
							command = ParseMoveToCommand(commandArgs);
							break;
						case "p":
						case "P":
							command = ParsePenColorCommand(commandArgs);
							break;
						case "ps":
						case "PS":
							command = ParsePenStyleCommand(commandArgs);
							break;
						case "pw":
						case "PW":
							command = ParsePenWidthCommand(commandArgs);
							break;
						case "z":
						case "Z":
							command = ParseCloseShapeCommand(commandArgs);
							break;
						default:
							// An unknown id is reported as an error without throwing, so parsing
							// continues.
							parsingContext.AddError(new ParsingError("Unrecognized shape definition command '{0}'", commandId), true);
							break;
					}

					if (command != null)
					{
						definition.Commands.Add(command);
					}
				}
				catch (FormatException e)
				{
					parsingContext.AddError(new ParsingError(e.Message), true);
				}
			}

			// This runs after all commands are collected; an exception it returns becomes an error
			// instead of being thrown.
			Exception optimizationException = definition.VerifyAndOptimizeDefinition();
			if (optimizationException != null)
			{
				parsingContext.AddError(new ParsingError(optimizationException.Message), true);
			}

			shapeDefinition = definition;
			return !parsingContext.HasAnyErrorsOrWarningsSinceMarker;
		}

		/// <summary>
		/// Splits one command at its first colon. Without a colon, text that starts with a letter
		/// is a bare id such as 'z', and anything else, such as '10,20,30,40', is an implicit
		/// line-to point list.
		/// </summary>
		private static void ExtractCommandIdAndArgs(string commandLine, out string commandId, out string commandArgs)
		{
			int colonIndex = commandLine.IndexOf(':');
			if (colonIndex != -1)
			{
				commandId = ParseCommandId(commandLine, colonIndex);
				// The arguments after the colon are trimmed, so 'm: 5,6' gives '5,6'.
				commandArgs = commandLine.Substring(colonIndex + 1).Trim();
			}
			else if (char.IsLetter(commandLine[0]))
			{
				commandId = commandLine;
				commandArgs = string.Empty;
			}
			else
			{
				commandId = "l"; // line to command 
				commandArgs = commandLine;
			}
		}

		private static string ParseCommandId(string commandText, int colonIndex)
		{
			return commandText.Substring(0, colonIndex).Trim();
		}

		/// <summary>
		/// Accepts a color and an optional opacity that defaults to 1; 'none' gives a null color,
		/// as in 'f:none,0.5'.
		/// </summary>
		private static IShapeDefinitionCommand ParseFillColorCommand(string args)
		{
			string[] tokens = args.Split(',');
			if (tokens.Length < 1 || tokens.Length > 2)
			{
				throw FormatException("The 'f' (fill color) command was specified with incorrect number of parameters: '{0}'", args);
			}

			int? color = ParseColor(tokens[0]);
			float opacity = 1.0f;
			if (tokens.Length == 2)
			{
				opacity = ParseTransparency(tokens[1]);
			}

			return new ShapeFillColorCommand(color, opacity);
		}

		private static IShapeDefinitionCommand ParsePenStyleCommand(string args)
		{
			string[] tokens = args.Split(',');
			if (tokens.Length != 1)
			{
				throw FormatException("The 'ps' (pen style) command was specified with incorrect number of parameters: '{0}'", args);
			}

			// Matches the DashStyle name without regard to case. Any name it does not know throws
			// ArgumentException, which is reported as a FormatException.
			DashStyle dashStyle;
			try
			{
				dashStyle = (DashStyle) Enum.Parse(typeof (DashStyle), tokens[0], true);
			}
			catch (ArgumentException)
			{
				throw FormatException("The 'ps' (pen style) command was specified with an invalid dash style: '{0}'", args);
			}
			return new ShapePenStyleCommand(dashStyle);
		}

		/// <summary>
		/// Takes one non-negative real number, so fractional widths such as '1.5' are allowed,
		/// unlike coordinates.
		/// </summary>
		private static IShapeDefinitionCommand ParsePenWidthCommand(string args)
		{
			string[] tokens = args.Split(',');
			if (tokens.Length != 1)
			{
				throw FormatException("The 'pw' (pen width) command was specified with incorrect number of parameters: '{0}'", args);
			}

			float width = ParseFloatDimension("pen width", tokens[0]);
			return new ShapePenWidthCommand(width);
		}

		/// <summary>
		/// Uses the same token rules as the fill color command, applied to the pen.
		/// </summary>
		private static IShapeDefinitionCommand ParsePenColorCommand(string args)
		{
			string[] tokens = args.Split(',');
			if (tokens.Length < 1 || tokens.Length > 2)
			{
				throw FormatException("The 'p' (pen color) command was specified with incorrect number of parameters: '{0}'", args);
			}

			int? color = ParseColor(tokens[0]);
			float opacity = 1.0f;
			if (tokens.Length == 2)
			{
				opacity = ParseTransparency(tokens[1]);
			}

			return new ShapePenColorCommand(color, opacity);
		}

		/// <summary>
		/// Takes one or more x,y pairs: 'l:0,0,10,5' adds two points, while '1,2,3' fails on its
		/// odd count.
		/// </summary>
		private static IShapeDefinitionCommand ParseLineToCommand(string args)
		{
			if (args.Length == 0)
			{
				throw FormatException("The 'l' (line to) command needs at least one point specified");
			}

			string[] tokens = args.Split(',');
			if (tokens.Length%2 != 0)
			{
				throw FormatException("The 'l' (line to) command was specified with a non-even number of coordinates: '{0}'", args);
			}

			var command = new ShapeLineToCommand();
			for (int i = 0; i < tokens.Length; i += 2)
			{
				int x = ParseCoordinate(tokens[i]);
				int y = ParseCoordinate(tokens[i + 1]);
				command.AddPoint(x, y);
			}

			return command;
		}

		/// <summary>
		/// Takes exactly two integer coordinates for the new pen position.
		/// </summary>
		private static IShapeDefinitionCommand ParseMoveToCommand(string args)
		{
			string[] tokens = args.Split(',');
			if (tokens.Length != 2)
			{
				throw FormatException("The 'm' (move to) command was specified with incorrect number of parameters: '{0}'", args);
			}

			float x = ParseCoordinate(tokens[0]);
			float y = ParseCoordinate(tokens[1]);
			return new ShapeMoveToCommand(x, y);
		}

		/// <summary>
		/// Takes four tokens: two positive integer radii, then the point.
		/// </summary>
		private static IShapeDefinitionCommand ParseArcCommand(string args)
		{
			string[] tokens = args.Split(',');
			if (tokens.Length != 4)
			{
				throw FormatException("The 'a' (arc) command was specified with incorrect number of parameters: '{0}'", args);
			}

			float radiusX = ParsePositiveDimension(tokens[0]);
			float radiusY = ParsePositiveDimension(tokens[1]);
			float x = ParseCoordinate(tokens[2]);
			float y = ParseCoordinate(tokens[3]);
			return new ShapeArcCommand(radiusX, radiusY, x, y);
		}

		/// <summary>
		/// Any text after 'z:' is an error; 'z' on its own is accepted.
		/// </summary>
		private static IShapeDefinitionCommand ParseCloseShapeCommand(string args)
		{
			if (args.Length > 0)
			{
				throw FormatException("The 'z' (close shape) command must not have any arguments");
			}

			return new CloseShapeCommand();
		}

		/// <summary>
		/// The Integer style allows a sign and surrounding white space, so ' -5' parses, while
		/// '1.5' and values outside the int range fail.
		/// </summary>
		private static int ParseCoordinate(string value)
		{
			int intValue;
			if (!int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out intValue))
			{
				throw FormatException("Shape definition coordinate '{0}' is invalid. It must be an integer number", value);
			}

			return intValue;
		}

		/// <summary>
		/// Zero is rejected as well as negatives, so radii are at least 1.
		/// </summary>
		private static int ParsePositiveDimension(string value)
		{
			int intValue;
			if (!int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out intValue))
			{
				throw FormatException("Shape definition dimension '{0}' is invalid. It must be a positive integer number", value);
			}

			if (intValue <= 0)
			{
				throw FormatException("Shape definition dimension '{0}' should be a positive value", value);
			}

			return intValue;
		}

		/// <summary>
		/// Zero is allowed, and 'what' names the value in the message as argument {1}.
		/// </summary>
		private static float ParseFloatDimension(string what, string value)
		{
			float floatValue;
			if (!float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out floatValue))
			{
				throw FormatException("Shape definition {1} '{0}' is invalid. It should be a non-negative value", value, what);
			}

			if (floatValue < 0)
			{
				throw FormatException("Shape definition {1} '{0}' should be a non-negative value", value, what);
			}

			return floatValue;
		}

		/// <summary>
		/// 'none' in any case means no color and returns null; any other text must parse as an
		/// exact color, and its ARGB int is returned.
		/// </summary>
		private static int? ParseColor(string value)
		{
			if (string.Compare(value, "none", StringComparison.OrdinalIgnoreCase) == 0)
			{
				return null;
			}

			ParsedColor parsedColor = ParsedColor.Parse(value);
			if (parsedColor.ResultMode != ColorParsingResultType.Exact)
			{
				throw FormatException("Shape definition color '{0}' is invalid", value);
			}

			return parsedColor.Argb;
		}

		/// <summary>
		/// Both ends of the range are allowed: 0 and 1 pass, while 1.01 fails.
		/// </summary>
		private static float ParseTransparency(string value)
		{
			float floatValue;
			if (!float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out floatValue))
			{
				throw FormatException("Shape definition color transparency value '{0}' is invalid. It must be a real number from 0 to 1", value);
			}

			if (floatValue < 0 || floatValue > 1)
			{
				throw FormatException("Shape definition color transparency value '{0}' is invalid. It must be a real number from 0 to 1", value);
			}

			return floatValue;
		}

		/// <summary>
		/// Builds the exception without throwing it, so callers write 'throw FormatException(...)';
		/// the message is formatted with the invariant culture.
		/// </summary>
		private static Exception FormatException(string format, params object[] args)
		{
			return new FormatException(string.Format(CultureInfo.InvariantCulture, format, args));
		}
	}
}
