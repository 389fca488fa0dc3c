/*
 * Turns a symbol into one standard fill element and registers it in a single slot named after the
 * feature, with a default painting cycle of 400.
 */
using Karta.MapElements;
using Valtenor.OsmLibrary;

namespace Karta.RenderingRules.Templating.SymbolTemplates
{
	public class FillSymbolTemplate : SymbolTemplateBase, ISymbolTemplate
	{
		/// <summary>
		/// True makes TemplatingEngine split the feature by its layer tag before calling this
		/// template, unless the topmost-layer path applies.
		/// </summary>
		public bool RequiresFeatureSplittingByObjectLayers
		{
			get { return true; }
		}

		private int paintingCycle = 400;
		public override int PaintingCycle { get { return paintingCycle; } set { paintingCycle = value; } }

		public void GenerateMapElements(IMapPaintingSlotsRegistry mapPaintingSlotsRegistry, SymbolData symbolData, int orderId, int layer)
		{
			var fillElement = FillElement.CreateStandard(symbolData);

			// The cycle that is registered is the value GetActualPaintingCycleForSymbol returns
			// for this symbol.
			var actualPaintingCycle = GetActualPaintingCycleForSymbol(symbolData);
			mapPaintingSlotsRegistry.RegisterSlot(symbolData.FeatureName, fillElement, actualPaintingCycle, layer, false, orderId);
		}
	}
}
