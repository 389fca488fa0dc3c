/*
 * An opacity handler with bounds of 0 and 1 for plain values and 0 and 100 for percentages,
 * checked in that order.
 */
using Valtenor.OsmLibrary.Properties;

namespace Karta.RenderingRules.PropertyTypes
{
	public class OpacityTypeHandler : NumericZoomableTypeHandler
	{
		public OpacityTypeHandler()
		{
			AddValidator(new MinValueValidator(0));
			AddValidator(new MinPercentageValueValidator(0));
			AddValidator(new MaxValueValidator(1));
			AddValidator(new MaxPercentageValueValidator(100));
		}

		public override string TypeHumanName
		{
			get { return "opacity"; }
		}
	}
}
