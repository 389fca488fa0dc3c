/*
 * Accepts only "normal" or "bold" as a font weight and returns the lower-cased text, not an enum.
 */
using System;
using Valtenor.Common.Parsing;
using Valtenor.Common.Props;
using Valtenor.Common.Props.PropertyTypes;
using Karta.Painting;

namespace Karta.RenderingRules.PropertyTypes
{
	public class FontWeightTypeHandler : TypeHandlerBase
	{
		public override Type NativeValueType
		{
			get { return null; }
		}

		public override string TypeHumanName
		{
			get { return "font weight"; }
		}

		public override object ParseValue(string name, string value, ParsingContext parsingContext)
		{
			// Case is ignored but spaces are not, so "BOLD" gives "bold" and "bold " is rejected.
			var trimmed = value.ToLowerInvariant();

			if (trimmed == "normal" || trimmed == "bold")
			{
				return trimmed;
			}
			ThrowFormatException(name, "Invalid font weight value '{0}'", value);
			return null;
		}
	}
}
