/*
 * Parses a shape definition property with the injected IShapeDefinitionParser and turns the result
 * back into text with ToString.
 */
using System;
using Valtenor.Common.Parsing;
using Valtenor.Common.Props.PropertyTypes;
using Karta.MapElements.ShapeDefinitions;
using Karta.MapElements;

namespace Karta.RenderingRules.PropertyTypes
{
	public class ShapeDefinitionTypeHandler : TypeHandlerBase
	{
		private readonly IShapeDefinitionParser shapeDefinitionParser;

		public override Type NativeValueType
		{
			get { return null; }
		}

		public ShapeDefinitionTypeHandler(IShapeDefinitionParser shapeDefinitionParser)
		{
			this.shapeDefinitionParser = shapeDefinitionParser;
		}

		public override string TypeHumanName
		{
			get { return "shape definition"; }
		}

		public override object ParseValue(string name, string value, ParsingContext parsingContext)
		{
			// The same parser object serves every call, and its Value is read right after a
			// successful Parse, so calls on one handler must not interleave.
			if (shapeDefinitionParser.Parse(value, parsingContext))
			{
				return shapeDefinitionParser.Value;
			}

			// A failed parse ends in a ParsingException with no message.
			throw new ParsingException();
		}

		public override string ValueToString(object value)
		{
			return value.ToString();
		}

		public override bool IsNativeValueType(Type type)
		{
			return type == typeof(ShapeDefinition);
		}
	}
}
