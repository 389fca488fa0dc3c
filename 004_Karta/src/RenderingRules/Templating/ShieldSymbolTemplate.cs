/*
 * Does the same as ShapeSymbolTemplate, but creates a ShieldElement, which also receives the
 * Python script engine passed to the constructor. The element is registered in the painting-slot
 * registry under the feature name, using the effective painting cycle, the layer and the order id.
 * The painting cycle defaults to 700 and can be overridden per symbol through 'painting-cycle'.
 */
using Karta.Extensibility;
using Karta.MapElements;

namespace Karta.RenderingRules.Templating {
    public class ShieldSymbolTemplate : SymbolTemplateBase, ISymbolTemplate {
        public ShieldSymbolTemplate(IPythonScriptEngine scriptEngine) {
            this.scriptEngine = scriptEngine;
        }

        #region ISymbolTemplate members

        public bool RequiresFeatureSplittingByObjectLayers {
            get { return false; }
        }

        public void GenerateMapElements(IMapPaintingSlotsRegistry mapPaintingSlotsRegistry,
                                        SymbolData symbolData,
                                        int orderId,
                                        int layer) {
            // The template keeps one script engine and passes it to every shield element it
            // creates.
            var shieldElement = new ShieldElement(symbolData, scriptEngine);

            int symbolPaintingCycle = GetActualPaintingCycleForSymbol(symbolData);
            mapPaintingSlotsRegistry.RegisterSlot(symbolData.FeatureName,
                                                  shieldElement,
                                                  symbolPaintingCycle,
                                                  layer,
                                                  false,
                                                  orderId);
        }
        #endregion

        public override int PaintingCycle {
            get { return paintingCycle; }
            set { paintingCycle = value; }
        }

        /// <summary>
        /// Used only when the symbol's 'painting-cycle' rendering property is -1 or less.
        /// </summary>
        private int paintingCycle = 700;
        private readonly IPythonScriptEngine scriptEngine;
    }
}
