/*
 * Holds a mutable position and rotation for placing a shape; all three values can be changed after
 * construction.
 */
namespace Karta.Painting
{
    public class ShapePlacement
    {
        private float x;
        private float y;
        private float angle;

        /// <summary>
        /// Rotation keeps its default of zero with this constructor.
        /// </summary>
        public ShapePlacement(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public ShapePlacement(float x, float y, float angle)
        {
            this.x = x;
            this.y = y;
            this.angle = angle;
        }

        public float X
        {
            get { return x; }
            set { x = value; }
        }

        public float Y
        {
            get { return y; }
            set { y = value; }
        }

        /// <summary>
        /// Backed by the angle field that the three-argument constructor sets.
        /// </summary>
        public float Rotation
        {
            get { return angle; }
            set { angle = value; }
        }
    }
}
