/*
 * A template writes a symbol's map elements into painting slots at a given order id and layer, and
 * only PaintingCycle is writable.
 */
namespace Karta.RenderingRules.Templating {
    public interface ISymbolTemplate {
        bool RequiresFeatureSplittingByObjectLayers { get; }

        int PaintingCycle { get; set; }

        void GenerateMapElements(IMapPaintingSlotsRegistry mapPaintingSlotsRegistry, SymbolData symbolData, int orderId, int layer);
    }
}
