/*
 * Accepts only "none" or "underline" as a text decoration and returns the lower-cased text.
 */
using System;
using Valtenor.Common.Parsing;
using Valtenor.Common.Props;
using Valtenor.Common.Props.PropertyTypes;

namespace Karta.RenderingRules.PropertyTypes
{
	public class TextDecorationTypeHandler : TypeHandlerBase
	{
		public override Type NativeValueType
		{
			get { return null; }
		}

		public override string TypeHumanName
		{
			get { return "text decoration"; }
		}

		public override object ParseValue(string name, string value, ParsingContext parsingContext)
		{
			// Case is ignored but spaces are not, so "Underline" gives "underline" and " none" is
			// rejected.
			var trimmed = value.ToLowerInvariant();

			if (trimmed == "none" || trimmed == "underline")
			{
				return trimmed;
			}
			ThrowFormatException(name, "Invalid text decoration value '{0}'", value);
			return null;
		}
	}
}
