/*
 * Handles ElementPlacementMode values and adds the spelling "points-only" on top of
 * EnumTypeHandlerBase.
 */
using Valtenor.Common.Props.PropertyTypes;
using Karta.MapElements;

namespace Karta.RenderingRules.PropertyTypes
{
    public class ElementPlacementModeTypeHandler : EnumTypeHandlerBase<ElementPlacementMode>
    {
        public override string TypeHumanName
        {
            get { return "shape mode"; }
        }

        /// <summary>
        /// Lower-cases the text without trimming it, so "Points-Only" maps to PointsOnly, while "
        /// points-only" and any other text return null.
        /// </summary>
        protected override ElementPlacementMode? RecognizeValue(string value)
        {
            var trimmed = value.ToLowerInvariant();

            if (trimmed == "points-only")
            {
                return ElementPlacementMode.PointsOnly;
            }

            return null;
        }
    }
}
