/*
 * Lifts a Vec2 into 3D by copying its X and Y and adding the given Z.
 */
#define CODE_ANALYSIS

namespace Valtenor.DemLibrary.Algorithms.GarlandHeckbertTinSimplification
{
    public class Vec3
    {
        public Vec3(Vec2 v, float z)
        {
            X = v.X;
            Y = v.Y;
            Z = z;
        }

        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
    }
}
