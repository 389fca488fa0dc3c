/*
 * Represents the single candidate placement of a point text label: the label either shows in one
 * fixed box around its anchor or is hidden. The box and value are recomputed on construction and
 * on every visibility change. The placement value equals the label's own value while the label is
 * hidden and zero while it is shown.
 */
using System;
using System.Collections.Generic;
using Valtenor.Cartography.AutoLabelPlacement;
using Valtenor.Geometry;

namespace Karta.MapElements
{
    public class PointTextElementLabelPlacement : ILabelPlacement
    {
        private bool isHidden;
        private PointTextElementLabel label;
        /// <summary>
        /// Holds exactly one box after CalculateCoverages, and PlacementMbr reads it as element 0.
        /// </summary>
        private List<Bounds2> coverages = new List<Bounds2>();
        private float placementValue;

        public PointTextElementLabelPlacement(PointTextElementLabel label)
        {
            this.label = label;

            CalculateParameters();
        }

        public int PlacementId
        {
            get;
            set;
        }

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
                return coverages;
            }
        }

        public Bounds2 PlacementMbr
        {
            get
            {
                return coverages[0];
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
        /// Since there is only one position, a random change just flips between shown and hidden.
        /// </summary>
        public void ChangePlacementRandomly(Random rnd)
        {
            isHidden = !isHidden;

            CalculateParameters();
        }

        /// <summary>
        /// Built through the private constructor, so nothing is recomputed. The coverage boxes are
        /// added to the clone's own list, so clearing one list leaves the other intact.
        /// </summary>
        public ILabelPlacement ClonePlacement()
        {
            var placement = new PointTextElementLabelPlacement
                          {
                              label = label,
                              PlacementId = PlacementId,
                              isHidden = isHidden
                          };

            placement.coverages.AddRange(coverages);
            placement.placementValue = placementValue;

            return placement;
        }

        private PointTextElementLabelPlacement()
        {
        }

        private void CalculateParameters()
        {
            CalculateCoverages();
            CalculatePlacementValue();
        }

        private void CalculateCoverages()
        {
            coverages.Clear();

            IPointF2 labelSize = label.LabelSize;
            // Pads the measured text by 10 horizontally and 6 vertically.
            var labelWidth = labelSize.X + 10f;
            var labelHeight = labelSize.Y + 6f;

            var locX = label.Location.X;
            var locY = label.Location.Y;

            var style = (PointTextElementPlacementStrategy)label.PlacementStrategy;
            float alignedY;
            // Alignment decides which part of the box sits on the anchor: Near puts the anchor at
            // the box's min edge, Center in its middle, and Far at its max edge. For example, a
            // 40x12 text at (100,50) with Center/Center gives a 50x18 box starting at (75,41).
            switch (style.VerticalAlignment)
            {
                case Alignment.Near:
                    alignedY = locY;
                    break;
                case Alignment.Center:
                    alignedY = locY - labelHeight / 2;
                    break;
                case Alignment.Far:
                    alignedY = locY - labelHeight;
                    break;
                // An unrecognised vertical alignment throws InvalidOperationException and an
                // unrecognised horizontal one throws NotSupportedException. Either can surface
                // from the constructor, Hide, Show or a random change.
                default:
                    throw new InvalidOperationException();
            }

            float alignedX;
            switch (style.HorizontalAlignment)
            {
                case Alignment.Near:
                    alignedX = locX;
                    break;
                case Alignment.Center:
                    alignedX = locX - labelWidth / 2;
                    break;
                case Alignment.Far:
                    alignedX = locX - labelWidth;
                    break;
                default:
                    throw new NotSupportedException();
            }

            coverages.Add(Bounds2.FromXYWH(alignedX, alignedY, labelWidth, labelHeight));
        }

        private void CalculatePlacementValue()
        {
            // Hiding costs the label's value; showing costs nothing.
            placementValue = isHidden ? label.PlacementValue : 0;
        }
    }
}
