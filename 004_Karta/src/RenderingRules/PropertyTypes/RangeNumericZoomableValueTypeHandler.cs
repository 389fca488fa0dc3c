/*
 * A numeric zoomable handler limited to a range given at construction and checked by a Range
 * validator.
 */
using System;
using System.Globalization;
using Valtenor.OsmLibrary.Properties;

namespace Karta.RenderingRules.PropertyTypes
{
	public class RangeNumericZoomableValueTypeHandler : NumericZoomableTypeHandler
	{
		private readonly double minValue;
		private readonly double maxValue;

		public RangeNumericZoomableValueTypeHandler(double minValue, double maxValue)
		{
			this.minValue = minValue;
			this.maxValue = maxValue;
			AddValidator(NumericZoomableValueValidators.Range(minValue, maxValue));
		}

		public override string TypeHumanName
		{
			// For 0 and 1 this reads "value from 0 to 1", formatted with the invariant culture.
			get { return string.Format(CultureInfo.InvariantCulture, "value from {0} to {1}", minValue, maxValue); }
		}
	}
}
