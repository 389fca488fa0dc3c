namespace Karta.D3
{
    /// <summary>
    /// An immutable 3D point, used for mesh positions and normals.
    /// </summary>
    public class Vertex3
    {
        private float x;
        private float y;
        private float z;

        public Vertex3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float X
        {
            get { return x; }
        }

        public float Y
        {
            get { return y; }
        }

        public float Z
        {
            get { return z; }
        }
    }
}
