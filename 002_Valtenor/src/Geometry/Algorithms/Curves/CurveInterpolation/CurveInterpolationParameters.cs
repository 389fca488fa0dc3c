/*
 * Carries the tension and smoothness set by the constructor, both of which can be changed later,
 * plus a ViewBounds value that the constructor leaves at its default until it is assigned.
 */
namespace Valtenor.Geometry.Algorithms.Curves.CurveInterpolation
{
    public class CurveInterpolationParameters
    {
        public CurveInterpolationParameters(float tension, float smoothness)
        {
            Tension = tension;
            Smoothness = smoothness;
        }

        public float Tension {get; set;}
        public float Smoothness {get; set;}

        private Valtenor.Geometry.Bounds2 viewBounds;
        public Valtenor.Geometry.Bounds2 ViewBounds
        {
            get
            {
                return viewBounds;
            }
            set
            {
                viewBounds = value;
            }
        }
    }
}
