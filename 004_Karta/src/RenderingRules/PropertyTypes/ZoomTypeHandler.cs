/*
 * Parses a zoom level property as a float from 1 to 30 inclusive.
 */
using System;
using Valtenor.Common.Parsing;
using Valtenor.Common.Props.PropertyTypes;
using System.Globalization;

namespace Karta.RenderingRules.PropertyTypes
{
	public class ZoomTypeHandler : TypeHandlerBase
	{
		public override Type NativeValueType
		{
			get { return typeof(double); }
		}

		public override string TypeHumanName
		{
			get { return "zoom"; }
		}

		public override object ParseValue(string name, string value, ParsingContext parsingContext)
		{
			float zoom;
			// Only surrounding spaces and a decimal point are allowed, so "-3" fails to parse,
			// "0.5" parses but is out of range, and "30" is accepted.
			if (!Single.TryParse(value, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out zoom))
			{
				ThrowFormatException(name, "Zoom value should be a positive decimal");
			}
			if (zoom < 1 || zoom > 30)
			{
				ThrowFormatException(name, "Zoom value '{0} : {1}' is out of range", name, value);
			}
			return zoom;
		}
	}
}
