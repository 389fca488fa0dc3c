/*
 * Immutable candidate spot for a circular label: the angle on the circle, the fraction along the
 * box edge passed to CalculateBoxPlacement, and an integer cost the placement adds to its score.
 */
namespace Karta.MapLabeling.AutoLabelPlacement
{
    public class CircularLabelPlacementLocation
    {
        private int angle;
        private float horizontalPosition;
        private int placementValue;

        public CircularLabelPlacementLocation(int angle, float horizontalPosition, int placementValue)
        {
            this.angle = angle;
            this.horizontalPosition = horizontalPosition;
            this.placementValue = placementValue;
        }

        public int Angle
        {
            get { return this.angle; }
        }

        public float HorizontalPosition
        {
            get { return this.horizontalPosition; }
        }

        public int PlacementValue
        {
            get { return this.placementValue; }
        }
    }
}
