namespace Valtenor.DemLibrary.Algorithms.GarlandHeckbertTinSimplification
{
    /// <summary>
    /// An infinite 2D line through two points, kept in normalized implicit form a*x + b*y + c = 0.
    /// </summary>
    public class Line
    {
        private readonly float a;
        private readonly float b;
        private readonly float c;

        public Line(Vec2 p, Vec2 q)
        {
            Vec2 t = q - p;
            float l = t.length;
            a = t.Y / l;
            b = -t.X / l;
            c = -(a * p.X + b * p.Y);
        }

        /// <summary>
        /// The signed distance of p from the line: positive on one side, negative on the other, 0
        /// on the line.
        /// </summary>
        public float eval(Vec2 p)
        {
            return a * p.X + b * p.Y + c;
        }
    }
}
