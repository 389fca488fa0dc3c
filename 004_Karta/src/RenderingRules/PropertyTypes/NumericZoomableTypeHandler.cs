/*
 * Parses numeric zoomable property values and also accepts plain numbers in their place.
 * Subclasses add validators through AddValidator, and ParseValue runs them in the order they were
 * added.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Valtenor.Common.Parsing;
using Valtenor.Common.Props.PropertyTypes;
using Valtenor.OsmLibrary.Properties;

namespace Karta.RenderingRules.PropertyTypes
{
	public class NumericZoomableTypeHandler : TypeHandlerBase
	{
		/// <summary>
		/// Subclass constructors fill this list; it is empty here, so this class accepts anything
		/// NumericZoomableValue.Parse accepts.
		/// </summary>
		private readonly List<INumericZoomableValueValidator> validators = new List<INumericZoomableValueValidator>();

		public override Type NativeValueType
		{
			get { return null; }
		}

		public override string TypeHumanName
		{
			get { return "zoom factor value"; }
		}

		/// <summary>
		/// Validators are not applied on this path: an int 3 becomes a NumericZoomableValue of 3.0
		/// directly.
		/// </summary>
		public override object ConvertFrom(string name, object value)
		{
			if (value is int || value is float || value is double)
			{
				return new NumericZoomableValue(Convert.ToDouble(value, CultureInfo.InvariantCulture));
			}

			return base.ConvertFrom(name, value);
		}

		public override object ParseValue(string name, string value, ParsingContext parsingContext)
		{
			var numericZoomableValue = NumericZoomableValue.Parse(value);
			foreach (var validator in validators)
			{
				// The first validator that fails stops the loop with a FormatException that has no
				// message.
				if (!validator.Validate(numericZoomableValue, parsingContext))
				{
					throw new FormatException();
				}
			}

			return numericZoomableValue;
		}

		public override bool IsNativeValueType(Type type)
		{
			// Only the interface type itself matches, not the classes that implement it.
			return type == typeof(INumericZoomableValue);
		}

		public override bool CanConvertFromValueType(Type type)
		{
			// Strings and the three numeric types are accepted before the base class is asked.
			if (type == typeof(string) || type == typeof(int) || type == typeof(float) || type == typeof(double))
			{
				return true;
			}
			return base.CanConvertFromValueType(type);
		}

		protected void AddValidator(INumericZoomableValueValidator validator)
		{
			validators.Add(validator);
		}
	}
}
