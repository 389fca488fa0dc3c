/*
 * Describes one candidate placement of a place label: an icon box centred on the location plus an
 * optional name box on a circle around it, set by an angle and a horizontal anchor.
 * ChangePlacementRandomly either resets the name position or draws a new one from a fixed table of
 * nine locations, one of which hides the name. Every change rebuilds Coverages and PlacementMbr;
 * the icon box is always Coverages[0], and the shown name box follows as Coverages[1].
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Valtenor.Cartography.AutoLabelPlacement;
using Valtenor.Geometry;

namespace Karta.MapLabeling.AutoLabelPlacement
{
    public class PlaceLabelPlacement : CircularLabelPlacementBase<PlaceLabel>
    {
        /// <summary>
        /// Angle in degrees on the name circle. The value -1 marks a hidden name, which is what
        /// IsNameHidden tests.
        /// </summary>
        private int namePositionAngle;
        private float nameHorizontalPosition;
        private Bounds2 nameLabelMbr;

        private static CircularLabelPlacementLocation[] nameLocations;

        public PlaceLabelPlacement(PlaceLabel label)
            : base(label)
        {
            // Starts at angle 90 with horizontal position 1, the same pair as the first table
            // entry.
            namePositionAngle = 90;
            nameHorizontalPosition = 1;

            CalculateParameters();
        }

        /// <summary>
        /// Returns true if the name of the place should not be shown (because other place icons would overlap it).
        /// </summary>
        public bool IsNameHidden
        {
            get
            {
                return namePositionAngle == -1;
            }
        }

        public Bounds2 NameLabelMbr
        {
            get
            {
                return nameLabelMbr;
            }
        }

        public int NamePositionAngle
        {
            get
            {
                return namePositionAngle;
            }
        }

        public float NameHorizontalPosition
        {
            get
            {
                return nameHorizontalPosition;
            }
        }

        /// <summary>
        /// Shows the label.
        /// </summary>
        public override void Show()
        {
            IsHidden = false;

            CalculateParameters();
        }

        /// <summary>
        /// Hides the label.
        /// </summary>
        public override void Hide()
        {
            IsHidden = true;

            CalculateParameters();
        }

        public override void ChangePlacementRandomly(Random rnd)
        {
            do
            {
                // One time in five the name is reset to angle 90 and horizontal position 0.5.
                // PlacementValue is not touched in this branch, so the previous value stays.
                if (rnd.NextDouble() < 0.2)
                {
                    namePositionAngle = 90;
                    nameHorizontalPosition = 0.5f;
                }
                else if (LabelCast.HasName)
                {
                    // Any of the nine entries can be picked, including the last one, whose angle
                    // of -1 hides the name.
                    int idx = rnd.Next(nameLocations.Length);
                    var nameLocation = nameLocations[idx];

                    namePositionAngle = nameLocation.Angle;
                    nameHorizontalPosition = nameLocation.HorizontalPosition;
                    PlacementValue = nameLocation.PlacementValue;
                }

                CalculateParameters();
            }
            while (PlacementValue >= 100000f);
        }

        public override ILabelPlacement ClonePlacement()
        {
            // The private constructor skips the base(label) setup. CopyToClone fills the base
            // state before the name fields are copied over.
            var clone = new PlaceLabelPlacement();

            CopyToClone(clone);

            clone.namePositionAngle = namePositionAngle;
            clone.nameHorizontalPosition = nameHorizontalPosition;
            clone.PlacementId = PlacementId;
            // The clone refers to the same name box object until either placement recalculates,
            // which assigns a new box.
            clone.nameLabelMbr = nameLabelMbr;

            return clone;
        }

        private PlaceLabelPlacement()
        {
        }

        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
        static PlaceLabelPlacement()
        {
            nameLocations =
                new[]
                    {
                        new CircularLabelPlacementLocation(90, 1, 0), new CircularLabelPlacementLocation(90, 0, 1),
                        new CircularLabelPlacementLocation(270, 0, 2), new CircularLabelPlacementLocation(270, 1, 3),
                        new CircularLabelPlacementLocation(0, 0, 4), new CircularLabelPlacementLocation(90, 0.5f, 5),
                        new CircularLabelPlacementLocation(180, 0, 6), new CircularLabelPlacementLocation(270, 0.5f, 7),
                        new CircularLabelPlacementLocation(-1, 0, 20)
                    };
        }

        private void CalculateParameters()
        {
            CalculateCoverages();
        }

        private void CalculateCoverages()
        {
            Coverages.Clear();

            // calculate overall mbr

            PlacementMbr = new Bounds2();

            var placementStrategy = (PlaceLabelPlacementStrategy)LabelCast.PlacementStrategy;

            // calculate coverages

            // place icon in the center of the circle area
            Bounds2 placeIconCoverage = Bounds2.FromXYWH(
                LabelCast.Location.X - placementStrategy.IconWidth / 2f,
                LabelCast.Location.Y - placementStrategy.IconHeight / 2f,
                placementStrategy.IconWidth,
                placementStrategy.IconHeight).Inflate(LabelCast.IconBuffer, LabelCast.IconBuffer);

            Coverages.Add(placeIconCoverage);
            PlacementMbr.ExtendWith(placeIconCoverage);

            if (LabelCast.HasName && !IsNameHidden)
            {
                IPointF2 labelSize = LabelCast.NameLabelSize;
                // The offset says which point of the name box sits on the circle point, based on
                // the angle and horizontal position. The box's corner is the circle point minus
                // that offset.
                IPointF2 offset = CalculateBoxPlacement(labelSize, namePositionAngle, nameHorizontalPosition);
                IPointF2 nameLocation = CalculateCircularPlacement(LabelCast.Location, namePositionAngle, placementStrategy.NameRadius);
            
                nameLabelMbr = Bounds2.FromXYWH(nameLocation.X - offset.X, nameLocation.Y - offset.Y, labelSize.X, labelSize.Y).Inflate(LabelCast.NameLabelHBuffer, LabelCast.NameLabelVBuffer);

                Coverages.Add(nameLabelMbr);
                PlacementMbr.ExtendWith(nameLabelMbr);
            }
            else
            {
                // When there is no name, or the name is hidden, only the icon coverage remains and
                // NameLabelMbr is null.
                nameLabelMbr = null;
            }
        }
    }
}
