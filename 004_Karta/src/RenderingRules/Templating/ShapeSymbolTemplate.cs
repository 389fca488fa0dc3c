/*
 * Turns symbol data into a ShapeElement and registers it in the painting-slot registry. The slot
 * is keyed by the feature name and uses the symbol's painting cycle, the given layer and the given
 * order id. The default painting cycle is 700 unless the symbol's 'painting-cycle' property
 * overrides it.
 */
using Karta.MapElements;

namespace Karta.RenderingRules.Templating {
    public class ShapeSymbolTemplate : SymbolTemplateBase, ISymbolTemplate {
        #region ISymbolTemplate members

        public bool RequiresFeatureSplittingByObjectLayers {
            get { return false; }
        }

        /// <summary>
        /// The false passed to RegisterSlot is the same fixed argument that ShieldSymbolTemplate
        /// uses.
        /// </summary>
        public void GenerateMapElements(IMapPaintingSlotsRegistry mapPaintingSlotsRegistry,
                                        SymbolData symbolData,
                                        int orderId,
                                        int layer) {
            var shapeElement = new ShapeElement(symbolData);

            // For example, 'painting-cycle' set to 300 gives 300, while -1 falls back to the
            // default of 700.
            int symbolPaintingCycle = GetActualPaintingCycleForSymbol(symbolData);
            mapPaintingSlotsRegistry.RegisterSlot(symbolData.FeatureName,
                                                  shapeElement,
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

        private int paintingCycle = 700;
    }
}
