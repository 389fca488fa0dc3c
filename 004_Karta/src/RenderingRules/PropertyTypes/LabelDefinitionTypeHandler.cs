/*
 * Parses a label definition property with a LabelDefinitionParserUsingCocoR built on the injected
 * label functions registry, and turns the result back into text with ToString.
 */
using System;
using Valtenor.Common.Parsing;
using Valtenor.Common.Props.PropertyTypes;
using Karta.MapLabeling.Formatting;
using Karta.MapLabeling.Formatting.LabelFunctions;

namespace Karta.RenderingRules.PropertyTypes
{
	public class LabelDefinitionTypeHandler : TypeHandlerBase
	{
		private readonly ILabelFunctionsRegistry labelFunctionsRegistry;
		
		public override Type NativeValueType
		{
			get { return null; }
		}

		public LabelDefinitionTypeHandler(ILabelFunctionsRegistry labelFunctionsRegistry)
		{
			this.labelFunctionsRegistry = labelFunctionsRegistry;
		}

		public override string TypeHumanName
		{
			get { return "label definition"; }
		}

		public override object ParseValue(string name, string value, ParsingContext parsingContext)
		{
			// A new parser is built on every call, so no parse state carries over from one
			// property to the next.
			ILabelDefinitionParser labelDefinitionParser = new LabelDefinitionParserUsingCocoR(labelFunctionsRegistry);
			if (labelDefinitionParser.Parse(value, parsingContext))
			{
				return labelDefinitionParser.Value;
			}

			// A failed parse ends in a ParsingException with no message.
			throw new ParsingException();
		}

		public override string ValueToString(object value)
		{
			return value.ToString();
		}

		/// <summary>
		/// LabelDefinition values count as native here even though NativeValueType is null.
		/// </summary>
		public override bool IsNativeValueType(Type type)
		{
			return type == typeof(LabelDefinition);
		}
	}
}
