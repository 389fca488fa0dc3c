/*
 * Turns a symbol into a LineElement and registers it under the feature name, once or twice when it
 * has a border, with a default painting cycle of 600.
 */
using Valtenor.OsmLibrary;
using Karta.Extensibility;
using Karta.MapElements;

namespace Karta.RenderingRules.Templating.SymbolTemplates
{
	public class LineSymbolTemplate : SymbolTemplateBase, ISymbolTemplate
	{

		/// <summary>
		/// True makes TemplatingEngine split the feature by its layer tag first.
		/// </summary>
		public bool RequiresFeatureSplittingByObjectLayers
		{
			get { return true; }
		}

		private int paintingCycle = 600;
		public override int PaintingCycle { get { return paintingCycle; } set { paintingCycle = value; } }

		public void GenerateMapElements(IMapPaintingSlotsRegistry mapPaintingSlotsRegistry, SymbolData symbolData, int orderId, int layer)
		{
			var lineElement = new LineElement(symbolData);

			var actualPaintingCycle = GetActualPaintingCycleForSymbol(symbolData);

			// The same element object fills both slots; the extra registration comes first and
			// differs only in passing true for the flag argument.
			if (lineElement.HasBorder)
			{
				mapPaintingSlotsRegistry.RegisterSlot(symbolData.FeatureName, lineElement, actualPaintingCycle, layer, true, orderId);
			}

			mapPaintingSlotsRegistry.RegisterSlot(symbolData.FeatureName, lineElement, actualPaintingCycle, layer, false, orderId);
		}
	}
}
