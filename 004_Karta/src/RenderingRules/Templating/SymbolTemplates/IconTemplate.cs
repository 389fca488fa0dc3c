/*
 * Turns a symbol into one IconElement and registers it in a slot named after the feature, with a
 * default painting cycle of 700.
 */
using Karta.MapElements;
using Valtenor.OsmLibrary;

namespace Karta.RenderingRules.Templating.SymbolTemplates
{
	public class IconTemplate : SymbolTemplateBase, ISymbolTemplate
	{
		/// <summary>
		/// False makes TemplatingEngine pass the whole feature at layer 0 instead of splitting it,
		/// unless the topmost-layer path applies.
		/// </summary>
		public bool RequiresFeatureSplittingByObjectLayers
		{
			get { return false; }
		}

		private int paintingCycle = 700;
		public override int PaintingCycle { get { return paintingCycle; } set { paintingCycle = value; } }

		public void GenerateMapElements(IMapPaintingSlotsRegistry mapPaintingSlotsRegistry, SymbolData symbolData, int orderId, int layer)
		{
			var iconElement = new IconElement(symbolData);
			var actualPaintingCycle = GetActualPaintingCycleForSymbol(symbolData);
			mapPaintingSlotsRegistry.RegisterSlot(symbolData.FeatureName, iconElement, actualPaintingCycle, layer, false, orderId);
		}
	}
}
