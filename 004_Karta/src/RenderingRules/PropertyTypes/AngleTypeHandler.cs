/*
 * Parses an angle property into a float using the invariant culture.
 */
using System;
using System.Globalization;
using Valtenor.Common.Parsing;
using Valtenor.Common.Props.PropertyTypes;

namespace Karta.RenderingRules.PropertyTypes
{
	public class AngleTypeHandler : TypeHandlerBase
	{
		public override Type NativeValueType
		{
			get { return typeof(float); }
		}

		public override string TypeHumanName
		{
			get { return "angle"; }
		}

		public override object ParseValue(string name, string value, ParsingContext parsingContext)
		{
			float angle;
			// NumberStyles.Float accepts surrounding spaces, a sign, a decimal point and an
			// exponent, so "-12.5" and "1e2" (100) parse but "12,5" does not.
			if (!float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out angle))
			{
				ThrowFormatException(name, "Angle value should be a decimal number");
			}
			return angle;
		}
	}
}
