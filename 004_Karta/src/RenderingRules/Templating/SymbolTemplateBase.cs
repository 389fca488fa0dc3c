/*
 * Shared painting-cycle logic: a symbol's 'painting-cycle' property overrides the template's own
 * PaintingCycle.
 */
namespace Karta.RenderingRules.Templating {
    public abstract class SymbolTemplateBase {
        public abstract int PaintingCycle { get; set; }

        protected int GetActualPaintingCycleForSymbol(SymbolData symbolData) {
            var renderingPropertyPaintingCycle = symbolData.RenderingProperties.Get<int>("painting-cycle");
            // Any value above -1 wins, including 0; otherwise PaintingCycle is used.
            if (renderingPropertyPaintingCycle > -1)
                return renderingPropertyPaintingCycle;

            return PaintingCycle;
        }
    }
}
