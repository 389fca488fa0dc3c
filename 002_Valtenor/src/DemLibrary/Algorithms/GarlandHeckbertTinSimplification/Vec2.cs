/*
 * A mutable 2D point of floats; the arithmetic operators return new instances, and clone copies
 * the coordinates so stored vertices do not share objects with callers. As a class with no
 * equality operator, two instances are equal under == only when they are the same object.
 */
#define CODE_ANALYSIS

namespace Valtenor.DemLibrary.Algorithms.GarlandHeckbertTinSimplification
{
    public class Vec2
    {
        private float x;
        private float y;

        public Vec2()
        {
        }

        public Vec2(int x, int y)
        {
            X = x;
            Y = y;
        }
        
        public Vec2(float x, float y)
        {
            X = x;
            Y = y;
        }
        
        /// <summary>
        /// Euclidean norm; for example (3, 4) gives 5.
        /// </summary>
        public float length
        {
            get
            {
                return (float)System.Math.Sqrt(x * x + y * y);
            }
        }
        
        public static Vec2 operator +(Vec2 a, Vec2 b)
        {
            return new Vec2(a.x + b.x, a.y + b.y);
        }
        
        public static Vec2 operator -(Vec2 a, Vec2 b)
        {
            return new Vec2(a.x - b.x, a.y - b.y);
        }

        public float X
        {
            get
            {
                return x;
            }
            set
            {
                x = value;
            }
        }

        public float Y
        {
            get
            {
                return y;
            }
            set
            {
                y = value;
            }
        }

        public Vec2 clone()
        {
            return new Vec2(x, y);
        }
    }
}
