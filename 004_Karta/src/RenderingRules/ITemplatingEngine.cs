/*
 * Lets a caller check whether a symbol name is supported before applying that symbol's template to
 * a painting slots registry.
 */
namespace Karta.RenderingRules {
    public interface ITemplatingEngine {
        bool SupportsSymbolType(string symbolName);

        void ApplySymbolTemplate(IMapPaintingSlotsRegistry mapPaintingSlotsRegistry, string symbolName, SymbolData symbolData);
    }
}
