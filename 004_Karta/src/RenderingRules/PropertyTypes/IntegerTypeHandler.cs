/*
 * Parses an integer property as an int using the invariant culture.
 */
using System;
using Valtenor.Common.Parsing;
using Valtenor.Common.Props.PropertyTypes;
using System.Globalization;

namespace Karta.RenderingRules.PropertyTypes
{
	public class IntegerTypeHandler : TypeHandlerBase
	{
		public override Type NativeValueType
		{
			get { return typeof(int); }
		}

		public override string TypeHumanName
		{
			get { return "integer"; }
		}

		public override object ParseValue(string name, string value, ParsingContext parsingContext)
		{
			int output;
			// NumberStyles.Integer allows only surrounding spaces and a leading sign, so "3.0",
			// "1,000" and values outside the int range all fail.
			if (!int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out output))
			{
				ThrowFormatException(name, "Not an integer number");
			}
			return output;
		}
	}
}
