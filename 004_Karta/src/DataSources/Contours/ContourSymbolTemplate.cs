/*
 * Symbol template that turns contour symbol data into a ContoursMapElement and registers it as a
 * painting slot. The label measurer given to the constructor is passed to every element it
 * creates.
 */
using Valtenor.Geometry.Algorithms.MapLabeling.ContourLabeling;
using Karta.RenderingRules;
using Karta.RenderingRules.Templating;

namespace Karta.DataSources.Contours
{
	public class ContourSymbolTemplate : SymbolTemplateBase, ISymbolTemplate
	{
		public ContourSymbolTemplate(IContoursLabelMeasurer contoursLabelMeasurer)
		{
			this.contoursLabelMeasurer = contoursLabelMeasurer;
		}

		/// <inheritdoc/>
		public bool RequiresFeatureSplittingByObjectLayers
		{
			get { return false; }
		}

		/// <inheritdoc/>
		public override int PaintingCycle
		{
			get { return paintingCycle; }
			set { paintingCycle = value; }
		}

		/// <inheritdoc/>
		public void GenerateMapElements(IMapPaintingSlotsRegistry mapPaintingSlotsRegistry, SymbolData symbolData, int orderId, int layer)
		{
			ContoursMapElement me = new ContoursMapElement(symbolData, contoursLabelMeasurer);

			// The cycle used is worked out from the symbol data by the base class; the default
			// here is 600 unless PaintingCycle is set.
			int actualPaintingCycle = GetActualPaintingCycleForSymbol(symbolData);
			// The slot is keyed by the feature name and carries the layer and order id unchanged.
			mapPaintingSlotsRegistry.RegisterSlot(symbolData.FeatureName, me, actualPaintingCycle, layer, false, orderId);
		}

		private readonly IContoursLabelMeasurer contoursLabelMeasurer;
		private int paintingCycle = 600;
	}
}
