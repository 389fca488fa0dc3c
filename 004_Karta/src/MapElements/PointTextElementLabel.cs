/*
 * Holds one immutable text label for a point text element, for use by the automatic label
 * placement engine. The label's size is measured once through the placement strategy when the
 * label is constructed. ToString writes all of its fields into one culture-independent record.
 */
using System.Globalization;
using Valtenor.Cartography.AutoLabelPlacement;
using Valtenor.Geometry;

namespace Karta.MapElements
{
    public class PointTextElementLabel : ILabel
    {
        private readonly object owner;
        private readonly ILabelPlacementStrategy placementStrategy;
        private readonly string text;
        private readonly IPointF2 location;
        private readonly float placementValue;
        private IPointF2 labelSize;

        /// <summary>
        /// The strategy parameter has the concrete point-text type because MeasureLabelSize is
        /// called on it. PointTextElementLabelPlacement later casts PlacementStrategy back to that
        /// type.
        /// </summary>
        public PointTextElementLabel(object owner, PointTextElementPlacementStrategy placementStrategy, string text, IPointF2 location, float placementValue)
        {
            this.owner = owner;
            this.placementStrategy = placementStrategy;
            this.text = text;
            this.location = location;
            this.placementValue = placementValue;

            // Measured once here and never refreshed.
            labelSize = placementStrategy.MeasureLabelSize(text);
        }

        public object Owner
        {
            get
            {
                return owner;
            }
        }

        public ILabelPlacementStrategy PlacementStrategy
        {
            get
            {
                return placementStrategy;
            }
        }

        public string Text
        {
            get
            {
                return text;
            }
        }

        public IPointF2 Location
        {
            get
            {
                return location;
            }
        }

        public IPointF2 LabelSize
        {
            get
            {
                return labelSize;
            }
        }

        public float PlacementValue
        {
            get
            {
                return placementValue;
            }
        }

        /// <summary>
        /// Invariant culture keeps '.' as the decimal point. For example, text "A" at (10.5, 20)
        /// with size 30x12 and value 1 gives PointTextElement||A||10.5||20||30||12||1.
        /// </summary>
        public override string ToString()
        {
            return string.Format(
                CultureInfo.InvariantCulture,
                "PointTextElement||{0}||{1}||{2}||{3}||{4}||{5}",
                text,
                location.X,
                location.Y,
                labelSize.X,
                labelSize.Y,
                placementValue);
        }
    }
}
