/*
 * Immutable 2D point of two floats, used for texture coordinates in the terrain geometry.
 */
namespace Karta.D3
{
    public class Vertex2
    {
        private float x;
        private float y;

        public Vertex2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public float X
        {
            get { return x; }
        }

        public float Y
        {
            get { return y; }
        }
    }
}
