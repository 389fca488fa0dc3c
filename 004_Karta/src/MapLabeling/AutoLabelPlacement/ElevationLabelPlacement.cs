/*
 * Defines a peak label with name and elevation texts and the placement that arranges them around
 * the peak's symbol. PeakLabel measures both texts once through its PeakLabelPlacementStrategy.
 * PeakLabelPlacement turns each text's angle and edge fraction into a box on a circle of the
 * strategy's radius, stores those boxes plus the symbol box as coverages, and scores the result.
 * ChangePlacementRandomly moves one text at a time from two fixed candidate tables, recomputing
 * after each move. CODE_ANALYSIS is defined so the conditional SuppressMessage attribute on the
 * static constructor is kept.
 */
#define CODE_ANALYSIS

namespace Karta.MapLabeling.AutoLabelPlacement
{
    using System;
    using Valtenor.Cartography.AutoLabelPlacement;
    using Valtenor.Geometry;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Sizes are measured once at construction. PeakLabelPlacement reads the buffers on every
    /// recompute, so a changed buffer takes effect at the next Show, Hide or
    /// ChangePlacementRandomly.
    /// </summary>
    public class PeakLabel : ILabel
    {
        private readonly object owner;
        private readonly string peakName;
        private readonly string peakElevation;
        private readonly IPointF2 peakLocation;
        private readonly PeakLabelPlacementStrategy placementStrategy;

        private IPointF2 nameLabelSize;
        /// <summary>
        /// Padding added around the name box, horizontally and vertically, when it becomes a
        /// coverage.
        /// </summary>
        private float nameLabelHBuffer = 3f;
        private float nameLabelVBuffer = 2f;

        private IPointF2 elevationLabelSize;
        /// <summary>
        /// Padding added on both axes around the peak symbol box.
        /// </summary>
        private float iconBuffer = 2f;
        private float elevationLabelHBuffer = 3f;
        private float elevationLabelVBuffer = 2f;

        public PeakLabel(object owner, string peakName, string peakElevation, IPointF2 peakLocation, PeakLabelPlacementStrategy placementStrategy)
        {
            this.owner = owner;
            this.peakName = peakName;
            this.peakElevation = peakElevation;
            this.peakLocation = peakLocation;
            this.placementStrategy = placementStrategy;

            // An empty or null text is not measured and gets a default PointF2; HasName or
            // HasElevation then reports false, so the placement skips that box entirely.
            if (!string.IsNullOrEmpty(peakName))
                this.nameLabelSize = placementStrategy.MeasureNameLabel(peakName);
            else
                this.nameLabelSize = new PointF2();

            if (!string.IsNullOrEmpty(peakElevation))
                this.elevationLabelSize = placementStrategy.MeasureElevationLabel(peakElevation);
            else
                this.elevationLabelSize = new PointF2();
        }

        public IPointF2 PeakLocation
        {
            get { return this.peakLocation; }
        }

        public string PeakName
        {
            get { return this.peakName; }
        }

        public string PeakElevation
        {
            get { return this.peakElevation; }
        }

        public object Owner
        {
            get { return this.owner; }
        }

        public ILabelPlacementStrategy PlacementStrategy
        {
            get { return this.placementStrategy; }
        }

        public IPointF2 NameLabelSize
        {
            get { return this.nameLabelSize; }
        }

        public IPointF2 ElevationLabelSize
        {
            get { return this.elevationLabelSize; }
        }

        public float IconBuffer
        {
            get { return this.iconBuffer; }
            set { this.iconBuffer = value; }
        }        

        public float NameLabelHBuffer
        {
            get { return this.nameLabelHBuffer; }
            set { this.nameLabelHBuffer = value; }
        }

        public float NameLabelVBuffer
        {
            get { return this.nameLabelVBuffer; }
            set { this.nameLabelVBuffer = value; }
        }

        public float ElevationLabelHBuffer
        {
            get { return this.elevationLabelHBuffer; }
            set { this.elevationLabelHBuffer = value; }
        }

        public float ElevationLabelVBuffer
        {
            get { return this.elevationLabelVBuffer; }
            set { this.elevationLabelVBuffer = value; }
        }

        public bool HasName
        {
            get { return !string.IsNullOrEmpty(this.peakName); }
        }

        public bool HasElevation
        {
            get { return !string.IsNullOrEmpty(this.peakElevation); }
        }
    }

    /// <summary>
    /// Name and elevation each keep an angle and an edge fraction, where angle -1 means that text
    /// is hidden. Their costs are stored separately so that a move of one text keeps the other's
    /// cost.
    /// </summary>
    public class PeakLabelPlacement : CircularLabelPlacementBase<PeakLabel>
    {
        private int namePositionAngle = 90;
        private float nameHorizontalPosition = .5f;

        private int elevationPositionAngle = 270;
        private float elevationHorizontalPosition = .5f;

        private Bounds2 nameLabelMbr;
        private Bounds2 elevationLabelMbr;

        /// <summary>
        /// Costs of the chosen table entries; both start at 0, the cost of the default 90 and 270
        /// spots.
        /// </summary>
        private float namePlacementValue;
        private float elevationPlacementValue;

        /// <summary>
        /// Each table holds the default spot at cost 0, and the same edge at fractions 0 and 1
        /// (cost 2) or 0.25 and 0.75 (cost 1). It also holds sides 180 and 0 at cost 5, where the
        /// fraction is ignored, two diagonals at cost 7, and a hidden entry at cost 20. Name uses
        /// 90 with diagonals 225 and 315; elevation uses 270 with 135 and 45.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
        static PeakLabelPlacement()
        {
            nameLocations = new CircularLabelPlacementLocation[] {
                new CircularLabelPlacementLocation(90, .5f, 0),                  

                new CircularLabelPlacementLocation(90, 0, 2),
                new CircularLabelPlacementLocation(90, 0.25f, 1),
                new CircularLabelPlacementLocation(90, 0.75f, 1),
                new CircularLabelPlacementLocation(90, 1, 2),

                new CircularLabelPlacementLocation(180, 0, 5),
                new CircularLabelPlacementLocation(225, 0, 7),
                new CircularLabelPlacementLocation(0, 0, 5),
                new CircularLabelPlacementLocation(315, 0, 7),

                // hidden
                new CircularLabelPlacementLocation(-1, 0f, 20),
            };

            elevationLocations = new CircularLabelPlacementLocation[] {
                new CircularLabelPlacementLocation(270, .5f, 0),                  

                new CircularLabelPlacementLocation(270, 0, 2),
                new CircularLabelPlacementLocation(270, 0.25f, 1),
                new CircularLabelPlacementLocation(270, 0.75f, 1),
                new CircularLabelPlacementLocation(270, 1, 2),

                new CircularLabelPlacementLocation(180, 0, 5),
                new CircularLabelPlacementLocation(135, 0, 7),
                new CircularLabelPlacementLocation(0, 0, 5),
                new CircularLabelPlacementLocation(45, 0, 7),

                // hidden
                new CircularLabelPlacementLocation(-1, 0f, 20),
            };
        }

        /// <summary>
        /// Starts at the default spots and computes coverages and score at once, so a new placement
        /// is usable before any move.
        /// </summary>
        public PeakLabelPlacement(PeakLabel label)
            : base(label)
        {
            this.namePositionAngle = 90;
            this.nameHorizontalPosition = .5f;

            this.elevationPositionAngle = 270;
            this.elevationHorizontalPosition = .5f;

            this.CalculateParameters();
        }

        /// <summary>
        /// True after the hidden table entry was drawn; the name box is then left out of the
        /// coverages even when a name exists.
        /// </summary>
        public bool IsNameHidden
        {
            get { return this.namePositionAngle == -1; }
        }

        public bool IsElevationHidden
        {
            get { return this.elevationPositionAngle == -1; }
        }

        public Bounds2 NameLabelMbr
        {
            get { return this.nameLabelMbr; }
        }

        public Bounds2 ElevationLabelMbr
        {
            get { return this.elevationLabelMbr; }
        }

        public int NamePositionAngle
        {
            get { return this.namePositionAngle; }
        }

        public float NameHorizontalPosition
        {
            get { return this.nameHorizontalPosition; }
        }

        public int ElevationPositionAngle
        {
            get { return this.elevationPositionAngle; }
        }

        public float ElevationHorizontalPosition
        {
            get { return this.elevationHorizontalPosition; }
        }

        private static CircularLabelPlacementLocation[] nameLocations;
                              
        private static CircularLabelPlacementLocation[] elevationLocations;

        /// <summary>
        /// Each try makes one move. Below 0.2, both texts return to their defaults at cost 0; below
        /// 0.6, a uniformly drawn name entry (hidden included) replaces only the name spot;
        /// otherwise an elevation entry replaces only the elevation spot. Without a name, the 0.2
        /// to 0.6 band moves the elevation; without an elevation, a draw of 0.6 or more changes
        /// nothing. Tries repeat while the two boxes overlap.
        /// </summary>
        public override void ChangePlacementRandomly(Random rnd)
        {
            do
            {
                double val = rnd.NextDouble();
                if (val < .2)
                {
                    this.namePositionAngle = 90;
                    this.nameHorizontalPosition = .5f;
                    this.elevationPositionAngle = 270;
                    this.elevationHorizontalPosition = .5f;

                    this.namePlacementValue = this.elevationPlacementValue = 0;
                }
                else if (val < 0.6 && this.LabelCast.HasName)
                {
                    // For example, index 6 gives (225, 0, 7): the name uses the corner anchor at
                    // 225 degrees and its cost becomes 7, so with the elevation at its default the
                    // score is 7.
                    int index = rnd.Next(nameLocations.Length);
                    CircularLabelPlacementLocation location = nameLocations[index];
                    this.namePositionAngle = location.Angle;
                    this.nameHorizontalPosition = location.HorizontalPosition;
                    this.namePlacementValue = location.PlacementValue;
                }
                else if (this.LabelCast.HasElevation)
                {
                    int index = rnd.Next(elevationLocations.Length);
                    CircularLabelPlacementLocation location = elevationLocations[index];
                    this.elevationPositionAngle = location.Angle;
                    this.elevationHorizontalPosition = location.HorizontalPosition;
                    this.elevationPlacementValue = location.PlacementValue;
                }

                this.CalculateParameters();
            } while (this.PlacementValue >= 100000f);
        }

        /// <summary>
        /// Built through the private constructor, so nothing is recomputed: the angles, boxes and
        /// costs are copied, and the score comes through CopyToClone. The clone's Coverages and
        /// PlacementMbr stay unset until Show, Hide or ChangePlacementRandomly runs on it.
        /// </summary>
        public override ILabelPlacement ClonePlacement()
        {
            PeakLabelPlacement clone = new PeakLabelPlacement();

            this.CopyToClone(clone);

            clone.namePositionAngle = this.namePositionAngle;
            clone.nameHorizontalPosition = this.nameHorizontalPosition;
            clone.elevationPositionAngle = this.elevationPositionAngle;
            clone.elevationHorizontalPosition = this.elevationHorizontalPosition;
            clone.nameLabelMbr = this.nameLabelMbr;
            clone.elevationLabelMbr = this.elevationLabelMbr;
            clone.namePlacementValue = this.namePlacementValue;
            clone.elevationPlacementValue = this.elevationPlacementValue;

            return clone;
        }

        public override void Show()
        {
            this.IsHidden = false;
            this.CalculateParameters();
        }

        public override void Hide()
        {
            this.IsHidden = true;
            this.CalculateParameters();
        }

        private PeakLabelPlacement()
            : base()
        {
        }

        /// <summary>
        /// Coverages must run first, because the score reads the name and elevation boxes that
        /// CalculateCoverages sets.
        /// </summary>
        private void CalculateParameters()
        {
            this.CalculateCoverages();
            this.CalculatePlacementValue();
        }

        /// <summary>
        /// Rebuilds coverages from scratch in the order symbol, name, elevation. The symbol box is
        /// always added, and PlacementMbr grows to enclose each box.
        /// </summary>
        private void CalculateCoverages()
        {
            this.Coverages.Clear();

            this.PlacementMbr = new Bounds2();

            PeakLabelPlacementStrategy plStrategy = (PeakLabelPlacementStrategy)this.LabelCast.PlacementStrategy;
            // Symbol box centred on the peak with the strategy's symbol size, then inflated by
            // IconBuffer on both axes.
            Bounds2 bSymbol = Bounds2.FromXYWH(
                this.LabelCast.PeakLocation.X - plStrategy.PeakSymbolWidth / 2f,
                this.LabelCast.PeakLocation.Y - plStrategy.PeakSymbolHeight / 2f,
                plStrategy.PeakSymbolWidth, plStrategy.PeakSymbolHeight).Inflate(this.LabelCast.IconBuffer, this.LabelCast.IconBuffer);
                
            this.Coverages.Add(bSymbol);
            this.PlacementMbr.ExtendWith(bSymbol);
                                    
            if (this.LabelCast.HasName && !this.IsNameHidden)
            {
                // calculate the anchor, based on the label size and placement info
                IPointF2 nameLabelSize = this.LabelCast.NameLabelSize;
                // Subtracting this anchor from the circle point gives the box's X,Y origin before
                // the buffers inflate it.
                IPointF2 nameAnchor = CalculateBoxPlacement(nameLabelSize, this.namePositionAngle, this.nameHorizontalPosition);

                IPointF2 circlePoint = CalculateCircularPlacement(this.LabelCast.PeakLocation, this.namePositionAngle, plStrategy.PeakNameRadius);

                // create a label box that has an anchor on placementLocation
                this.nameLabelMbr = Bounds2.FromXYWH(
                    circlePoint.X - nameAnchor.X,
                    circlePoint.Y - nameAnchor.Y,
                    nameLabelSize.X,
                    nameLabelSize.Y)
                    .Inflate(this.LabelCast.NameLabelHBuffer, this.LabelCast.NameLabelVBuffer);

                this.Coverages.Add(this.nameLabelMbr);
                this.PlacementMbr.ExtendWith(this.nameLabelMbr);
            }
            else
            {
                // Null marks the name as absent, which CalculatePlacementValue relies on to skip
                // the overlap test.
                this.nameLabelMbr = null;
            }

            if (this.LabelCast.HasElevation && !this.IsElevationHidden)
            {
                // calculate the anchor, based on the label size and placement info
                IPointF2 elevationLabelSize = this.LabelCast.ElevationLabelSize;
                IPointF2 elevationAnchor = CalculateBoxPlacement(elevationLabelSize, this.elevationPositionAngle, this.elevationHorizontalPosition);

                IPointF2 circlePoint = CalculateCircularPlacement(this.LabelCast.PeakLocation, this.elevationPositionAngle, plStrategy.PeakElevationRadius);

                // create a label box that has an anchor on placementLocation
                this.elevationLabelMbr = Bounds2.FromXYWH(
                    circlePoint.X - elevationAnchor.X,
                    circlePoint.Y - elevationAnchor.Y,
                    elevationLabelSize.X,
                    elevationLabelSize.Y)
                    .Inflate(this.LabelCast.ElevationLabelHBuffer, this.LabelCast.ElevationLabelVBuffer);

                this.Coverages.Add(this.elevationLabelMbr);
                this.PlacementMbr.ExtendWith(this.elevationLabelMbr);
            }
            else
            {
                this.elevationLabelMbr = null;
            }
        }

        /// <summary>
        /// Scores 100000 when both boxes exist and intersect, buffers included; otherwise it is the
        /// sum of the two costs. For example, name at (90, 0.25, 1) and elevation at (270, 1, 2)
        /// give 3. A hidden or missing text has a null box and can't trigger the penalty.
        /// </summary>
        private void CalculatePlacementValue()
        {
            this.PlacementValue = 0;
                        
            // overlap between elevation and name
            if (this.elevationLabelMbr != null && this.nameLabelMbr != null
                && this.elevationLabelMbr.IntersectsWith(this.nameLabelMbr))
            {
                this.PlacementValue = 100000f;
            }
            else
            {
                this.PlacementValue += this.namePlacementValue + this.elevationPlacementValue;
            }
        }
    }
}
