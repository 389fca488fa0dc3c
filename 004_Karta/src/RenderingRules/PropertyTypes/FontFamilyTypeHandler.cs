/*
 * Parses a font family property as a plain trimmed string.
 */
using System;
using Valtenor.Common.Parsing;
using Valtenor.Common.Props;
using Valtenor.Common.Props.PropertyTypes;
using Karta.Painting;

namespace Karta.RenderingRules.PropertyTypes
{
	public class FontFamilyTypeHandler : TypeHandlerBase
	{
		public override Type NativeValueType
		{
			get { return null; }
		}

		public override string TypeHumanName
		{
			get { return "font family"; }
		}

		public override object ParseValue(string name, string value, ParsingContext parsingContext)
		{
			// Null, empty or all-space text is reported as a format error; otherwise "  Arial "
			// becomes "Arial".
			if (value == null || string.IsNullOrEmpty(value.Trim()))
			{
				ThrowFormatException(name, "Font family was not specified for property '{0}'", name);
			}
			return value.Trim();
		}
	}
}
