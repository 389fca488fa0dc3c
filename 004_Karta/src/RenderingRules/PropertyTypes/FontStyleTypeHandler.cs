/*
 * Accepts only "normal" or "italic" as a font style and returns the lower-cased text, not an enum.
 */
using System;
using Valtenor.Common.Parsing;
using Valtenor.Common.Props;
using Valtenor.Common.Props.PropertyTypes;
using Karta.Painting;

namespace Karta.RenderingRules.PropertyTypes
{
	public class FontStyleTypeHandler : TypeHandlerBase
	{
		public override Type NativeValueType
		{
			get { return null; }
		}

		public override string TypeHumanName
		{
			get { return "font style"; }
		}

		public override object ParseValue(string name, string value, ParsingContext parsingContext)
		{
			// Case is ignored but spaces are not, so "Italic" gives "italic" and " italic" is
			// rejected.
			var trimmed = value.ToLowerInvariant();

			if (trimmed == "normal" || trimmed == "italic")
			{
				return trimmed;
			}
			ThrowFormatException(name, "Invalid font style value '{0}'", value);
			return null;
		}
	}
}
