/*
 * A map element that paints itself: Paint draws it, CollectLabels adds its labels to a
 * LabelPlacementProblem, and PaintLabels draws them from a LabelPlacementSolution; it can be
 * cloned for rendering.
 */
using Valtenor.Cartography;
using Valtenor.Cartography.AutoLabelPlacement;

namespace Karta
{
    public interface IPaintableMapElement : IMapElement
    {
        #region Functions

        void Paint(IMapRenderingContext context);

        void CollectLabels(LabelPlacementProblem labels, IMapRenderingContext context);

        void PaintLabels(LabelPlacementSolution labels, IMapRenderingContext context);

        IPaintableMapElement CloneElementForRendering();

        #endregion
    }
}
