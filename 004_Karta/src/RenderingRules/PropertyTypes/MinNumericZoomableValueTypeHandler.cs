/*
 * A numeric zoomable handler that rejects values below a minimum fixed at construction.
 */
using System.Globalization;
using Valtenor.OsmLibrary.Properties;

namespace Karta.RenderingRules.PropertyTypes
{
	public class MinNumericZoomableValueTypeHandler : NumericZoomableTypeHandler
	{
		private readonly double minValue;

		public MinNumericZoomableValueTypeHandler(double minValue)
		{
			this.minValue = minValue;
			AddValidator(new MinValueValidator(minValue));
		}

		public override string TypeHumanName
		{
			// For a minimum of 0.5 this reads "value greater or equal to 0.5".
			get { return string.Format(CultureInfo.InvariantCulture, "value greater or equal to {0}", minValue); }
		}
	}
}
