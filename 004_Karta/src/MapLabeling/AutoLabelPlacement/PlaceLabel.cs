/*
 * Holds a place name with its position, owner and placement strategy, plus the padding a placement
 * uses around the name box and the place's icon.
 */
using Valtenor.Cartography.AutoLabelPlacement;
using Valtenor.Geometry;

namespace Karta.MapLabeling.AutoLabelPlacement
{
    public class PlaceLabel : ILabel
    {
        private readonly object owner;
        private readonly string name;
        private readonly IPointF2 location;
        private readonly PlaceLabelPlacementStrategy placementStrategy;

        private IPointF2 nameLabelSize;
        /// <summary>
        /// Padding around the name box, 3 horizontally and 2 vertically by default, the same as
        /// PeakLabel.
        /// </summary>
        private float nameLabelHBuffer = 3f;
        private float nameLabelVBuffer = 2f;
        /// <summary>
        /// Padding around the place icon, 2 by default.
        /// </summary>
        private float iconBuffer = 2f;

        public PlaceLabel(object owner, string name, IPointF2 location, PlaceLabelPlacementStrategy placementStrategy)
        {
            this.owner = owner;
            this.name = name;
            this.location = location;
            this.placementStrategy = placementStrategy;

            // Only a non-empty name is measured through the strategy; otherwise the size is a
            // default PointF2 and HasName is false. The size is fixed from here on, while the
            // buffers can still be changed.
            if (!string.IsNullOrEmpty(name))
                this.nameLabelSize = placementStrategy.MeasureNameLabel(name);
            else
                this.nameLabelSize = new PointF2();
        }

        public string Name
        {
            get { return this.name; }
        }

        public IPointF2 Location
        {
            get { return this.location; }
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

        public bool HasName
        {
            get { return !string.IsNullOrEmpty(this.name); }
        }
    }
}
