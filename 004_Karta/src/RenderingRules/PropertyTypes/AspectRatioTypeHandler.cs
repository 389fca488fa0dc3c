/*
 * Treats aspect ratio as a numeric zoomable value that the base ParseValue rejects unless the
 * Positive validator accepts it.
 */
using Valtenor.OsmLibrary.Properties;

namespace Karta.RenderingRules.PropertyTypes
{
	public class AspectRatioTypeHandler : NumericZoomableTypeHandler
	{
		public AspectRatioTypeHandler()
		{
			AddValidator(NumericZoomableValueValidators.Positive);
		}

		public override string TypeHumanName
		{
			get { return "aspect ratio"; }
		}
	}
}
