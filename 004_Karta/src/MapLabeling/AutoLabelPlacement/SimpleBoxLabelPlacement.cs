/*
 * Models the only two states of a SimpleBoxLabel: its box shown at the label's fixed bounds, or
 * hidden. The placement value is recalculated on every state change. It equals the label's value
 * while the box is hidden and zero while it is shown.
 */
using System;
using System.Collections.Generic;
using Valtenor.Cartography.AutoLabelPlacement;
using Valtenor.Geometry;

namespace Karta.MapLabeling.AutoLabelPlacement
{
    public class SimpleBoxLabelPlacement : ILabelPlacement
    {
        private readonly SimpleBoxLabel label;

        private float placementValue;
        private bool isHidden;

        public SimpleBoxLabelPlacement(SimpleBoxLabel label)
        {
            this.label = label;

            CalculateParameters();
        }

        #region ILabelPlacement Members

        public int PlacementId { get; set; }

        public ILabel Label
        {
            get
            {
                return label;
            }
        }

        public bool IsHidden
        {
            get
            {
                return isHidden;
            }
        }

        public IList<Bounds2> Coverages
        {
            get
            {
                // A new one-element list is built on each read, so changes made to the returned
                // list are not kept.
                return new List<Bounds2> { label.BoxBounds };
            }
        }

        public Bounds2 PlacementMbr
        {
            get
            {
                return label.BoxBounds;
            }
        }

        public float PlacementValue
        {
            get
            {
                return placementValue;
            }
        }

        public void Hide()
        {
            isHidden = true;

            CalculateParameters();
        }

        public void Show()
        {
            isHidden = false;

            CalculateParameters();
        }

        /// <summary>
        /// With only one position, a random change just toggles visibility.
        /// </summary>
        public void ChangePlacementRandomly(Random rnd)
        {
            isHidden = !isHidden;

            CalculateParameters();
        }

        public ILabelPlacement ClonePlacement()
        {
            // The object initializer runs after the constructor, so the copied isHidden and
            // placementValue overwrite the values the constructor computed for a shown box.
            return new SimpleBoxLabelPlacement(label) { PlacementId = PlacementId, isHidden = isHidden, placementValue = placementValue };
        }

        #endregion

        private void CalculateParameters()
        {
            placementValue = IsHidden ? label.PlacementValue : 0;
        }
    }
}
