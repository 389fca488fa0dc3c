/*
 * Parses a color property into an ARGB int. The value is either one color, or two colors mixed by
 * GisColor.MixColors at a fraction that is 0.5 by default or comes from a third part written as a
 * percentage.
 */
using System;
using Valtenor.Common.Parsing;
using Valtenor.Common.Props.PropertyTypes;
using Valtenor.Geometry;
using Valtenor.OsmLibrary;

namespace Karta.RenderingRules.PropertyTypes
{
	public class ColorTypeHandler : TypeHandlerBase
	{
		public override Type NativeValueType
		{
			get { return null; }
		}

		public override string TypeHumanName
		{
			get { return "color"; }
		}

		public override object ParseValue(string name, string value, ParsingContext parsingContext)
		{
			return ReadColorComposite(name, value);
		}

		private int ReadColorComposite(string name, string value)
		{
			var parts = value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			// Empty or all-space input leaves no parts after the split and fails here.
			if (parts.Length == 0)
			{
				throw new FormatException("Missing color value");
			}

			// With a single part, the whole value is parsed without trimming, and only a fully
			// parsed color is accepted.
			if (parts.Length == 1)
			{
				var singleColor = ParsedColor.Parse(value);
				if (singleColor.ResultMode != ParsedColorResultMode.Full)
				{
					ThrowFormatException(name, "Invalid color '{0}'", value);
				}
				return singleColor.Argb;
			}

			var color1 = ParsedColor.Parse(parts[0]);
			if (color1.ResultMode != ParsedColorResultMode.Full)
			{
				ThrowFormatException(name, "Invalid color '{0}' ('{1}')", value, parts[0]);
			}

			var color2 = ParsedColor.Parse(parts[1]);
			if (color2.ResultMode != ParsedColorResultMode.Full)
			{
				ThrowFormatException(name, "Invalid color '{0}' ('{1}')", value, parts[1]);
			}

			var fraction = 0.5;

			// Parts after the third are ignored; for two colors followed by "25%", the fraction is
			// 25 / 100 = 0.25.
			if (parts.Length > 2)
			{
				fraction = PercentageValue.Parse(parts[2]).Percentage / 100d;
			}
			return GisColor.MixColors(color1.Argb, color2.Argb, fraction);
		}
	}
}
