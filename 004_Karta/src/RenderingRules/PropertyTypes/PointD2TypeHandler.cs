/*
 * Parses a location property into a PointD2 through PointD2.Parse.
 */
using System;
using Valtenor.Common.Parsing;
using Valtenor.Common.Props.PropertyTypes;
using Valtenor.Geometry;

namespace Karta.RenderingRules.PropertyTypes
{
	public class PointD2TypeHandler : TypeHandlerBase
	{
		public override Type NativeValueType
		{
			get { return typeof(PointD2); }
		}

		public override string TypeHumanName
		{
			get { return "location"; }
		}

		public override object ParseValue(string name, string value, ParsingContext parsingContext)
		{
			return PointD2.Parse(value);
		}

		public override bool IsNativeValueType(Type type)
		{
			// Any type that implements IPointD2 counts as native, not only PointD2, unlike the
			// exact type checks in the other handlers.
			return typeof(IPointD2).IsAssignableFrom(type);
		}
	}
}
