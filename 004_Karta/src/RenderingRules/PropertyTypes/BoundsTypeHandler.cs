/*
 * Turns a bounds property into a Bounds2 by passing the raw text to Bounds2.Parse; the property
 * name and parsing context are not used.
 */
using System;
using Valtenor.Common.Parsing;
using Valtenor.Common.Props.PropertyTypes;
using Valtenor.Geometry;

namespace Karta.RenderingRules.PropertyTypes
{
	public class BoundsTypeHandler : TypeHandlerBase
	{
		public override Type NativeValueType
		{
			get { return typeof(Bounds2); }
		}

		public override string TypeHumanName
		{
			get { return "bounds"; }
		}

		public override object ParseValue(string name, string value, ParsingContext parsingContext)
		{
			return Valtenor.Geometry.Bounds2.Parse(value);
		}

		/// <summary>
		/// Only the exact Bounds2 type counts as native, not types derived from it.
		/// </summary>
		public override bool IsNativeValueType(Type type)
		{
			return type == typeof(Bounds2);
		}
	}
}
