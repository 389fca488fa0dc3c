/*
 * Parses a percentage property into a PercentageValue and passes it through a validation hook
 * before returning it.
 */
using System;
using Valtenor.Common.Parsing;
using Valtenor.Common.Props.PropertyTypes;
using Valtenor.OsmLibrary;

namespace Karta.RenderingRules.PropertyTypes
{
	public class PercentageTypeHandler : TypeHandlerBase
	{
		public override Type NativeValueType
		{
			get { return null; }
		}

		public override string TypeHumanName
		{
			get { return "percentage"; }
		}

		public override object ParseValue(string name, string value, ParsingContext parsingContext)
		{
			var percentageValue = PercentageValue.Parse(value);
			// The hook runs after parsing, so it sees the parsed value together with the property
			// name and raw text.
			ValidatePercentageValue(name, value, percentageValue);
			return percentageValue;
		}

		public override bool IsNativeValueType(Type type)
		{
			return type == typeof(PercentageValue);
		}

		/// <summary>
		/// This hook is empty here, so any value PercentageValue.Parse accepts is returned
		/// unchanged unless a subclass overrides it.
		/// </summary>
		protected virtual void ValidatePercentageValue(string propertyName, string propertyValue, PercentageValue value)
		{
		}
	}
}
