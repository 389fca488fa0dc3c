/*
 * A numeric zoomable handler that adds the Positive validator, which the base ParseValue runs on
 * every parsed value.
 */
using Valtenor.OsmLibrary.Properties;

namespace Karta.RenderingRules.PropertyTypes
{
	public class PositiveValueTypeHandler : NumericZoomableTypeHandler
	{
		public PositiveValueTypeHandler()
		{
			AddValidator(NumericZoomableValueValidators.Positive);
		}

		public override string TypeHumanName
		{
			get { return "positive value"; }
		}
	}
}
