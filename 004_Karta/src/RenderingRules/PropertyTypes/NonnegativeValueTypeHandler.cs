/*
 * A numeric zoomable handler that adds the Nonnegative validator, which the base ParseValue runs
 * on every parsed value.
 */
using Valtenor.OsmLibrary.Properties;

namespace Karta.RenderingRules.PropertyTypes
{
	public class NonnegativeValueTypeHandler : NumericZoomableTypeHandler
	{
		public NonnegativeValueTypeHandler()
		{
			AddValidator(NumericZoomableValueValidators.Nonnegative);
		}

		public override string TypeHumanName
		{
			get { return "non-negative value"; }
		}
	}
}
