/*
 * Turns a symbol into text labels. Point and area features get a point text element; line features
 * get a point or a linear text element depending on the "text-orientation" property. Each element
 * gets the Python script engine passed to the constructor. Each is registered under the feature
 * name, at or one cycle below the symbol's actual painting cycle, with a default cycle of 800.
 */
using Karta.MapElements;
using Karta.Extensibility;
using Valtenor.OsmLibrary;
using PaintableFeatureTypes = Valtenor.OsmLibrary.Features.FeatureTypes;

namespace Karta.RenderingRules.Templating.SymbolTemplates
{
	public class TextSymbolTemplate : SymbolTemplateBase, ISymbolTemplate
	{
		private readonly IPythonScriptEngine scriptEngine;

		private int paintingCycle = 800;
		public override int PaintingCycle { get { return paintingCycle; } set { paintingCycle = value; } }

		public TextSymbolTemplate(IPythonScriptEngine scriptEngine)
		{
			this.scriptEngine = scriptEngine;
		}

		public bool RequiresFeatureSplittingByObjectLayers
		{
			get { return false; }
		}

		public void GenerateMapElements(IMapPaintingSlotsRegistry mapPaintingSlotsRegistry, SymbolData symbolData, int orderId, int layer)
		{
			var orientation = symbolData.RenderingProperties.Get<ElementOrientation>("text-orientation");

			// Point and Area are both tested here, so area features are labelled like points.
			var isPoint = (symbolData.Feature.FeatureReference.FeatureTypes & (PaintableFeatureTypes.Point | PaintableFeatureTypes.Area)) != 0;
			var isLine = (symbolData.Feature.FeatureReference.FeatureTypes & PaintableFeatureTypes.Line) != 0;
			var actualPaintingCycle = GetActualPaintingCycleForSymbol(symbolData);

			// This reads as isPoint || (isLine && fixed), so a feature flagged as a line and also
			// as a point or area with a non-fixed orientation gets both elements.
			if (isPoint || isLine && orientation == ElementOrientation.Fixed)
			{
				GeneratePointTextElement(mapPaintingSlotsRegistry, symbolData, actualPaintingCycle, orderId, layer);
			}

			if (isLine && orientation != ElementOrientation.Fixed)
			{
				GenerateLinearTextElement(mapPaintingSlotsRegistry, symbolData, actualPaintingCycle, orderId, layer);
			}
		}

		private void GeneratePointTextElement(IMapPaintingSlotsRegistry registry, SymbolData symbolData, int actualPaintingCycle, int orderId, int layer)
		{
			// -0 is just 0; for an actual cycle of 800, text that avoids overlaps, the default
			// when "text-avoid-overlaps" is missing, goes to 800 and other text to 799.
			const int AvoidLabelOverlapsPaintingCycle = -0;
			const int DontAvoidLabelOverlapsPaintingCycle = -1;
			var paintingCycleDelta = symbolData.RenderingProperties.Get<bool>("text-avoid-overlaps", true)
				? AvoidLabelOverlapsPaintingCycle
				: DontAvoidLabelOverlapsPaintingCycle;
			var element = new PointTextElement(symbolData, scriptEngine);
			RegisterTextElement(symbolData.FeatureName, element, registry, actualPaintingCycle + paintingCycleDelta, orderId, layer);
		}

		private void GenerateLinearTextElement(IMapPaintingSlotsRegistry registry, SymbolData symbolData, int actualPaintingCycle, int orderId, int layer)
		{
			// Linear text always goes one cycle below the actual cycle, for example 799 for 800.
			const int CycleDelta = -1;
			var element = new LinearTextElement(symbolData, scriptEngine);
			RegisterTextElement(symbolData.FeatureName, element, registry, actualPaintingCycle + CycleDelta, orderId, layer);
		}

		private static void RegisterTextElement(string slotName, TextElementBase element, IMapPaintingSlotsRegistry registry, int mapPaintingCycle, int orderId, int layer)
		{
			registry.RegisterSlot(slotName, element, mapPaintingCycle, layer, false, orderId);
		}
	}
}
