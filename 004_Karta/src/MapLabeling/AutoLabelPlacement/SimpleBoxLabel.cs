/*
 * Wraps a fixed rectangle as a label for the automatic placement engine, carrying a placement
 * value and a strategy but no owner. The box never moves; SimpleBoxLabelPlacement only decides
 * whether it is shown or hidden.
 */
using System;
using Valtenor.Cartography.AutoLabelPlacement;
using Valtenor.Geometry;

namespace Karta.MapLabeling.AutoLabelPlacement
{
    public class SimpleBoxLabel : ILabel
    {
        private readonly Bounds2 boxBounds;
        private readonly SimpleBoxLabelPlacementStrategy placementStrategy;
        /// <summary>
        /// SimpleBoxLabelPlacement reads this as the value of a hidden box.
        /// </summary>
        private float placementValue;

        public SimpleBoxLabel(Bounds2 boxBounds, float placementValue, SimpleBoxLabelPlacementStrategy placementStrategy)
        {
            this.boxBounds = boxBounds;
            this.placementValue = placementValue;
            this.placementStrategy = placementStrategy;
        }

        public Bounds2 BoxBounds
        {
            get
            {
                return boxBounds;
            }
        }

        #region ILabel Members

        public Object Owner
        {
            get
            {
                return null;
            }
        }

        public ILabelPlacementStrategy PlacementStrategy
        {
            get
            {
                return placementStrategy;
            }
        }

        public float PlacementValue
        {
            get
            {
                return placementValue;
            }
        }

        #endregion
    }
}
