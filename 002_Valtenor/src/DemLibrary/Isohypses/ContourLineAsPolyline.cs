/*
 * Wraps an elevation and a ready-made point list as an IContourLine, so a plain polyline can be
 * handled like a traced contour. Closure comes from the point list itself.
 */
using Valtenor.Geometry;
using Valtenor.Geometry.Contours;

namespace Valtenor.DemLibrary.Isohypses
{
    /// <summary>
    /// This is just placeholder class for internal ContoursSet -> MultiLineSet conversion.
    /// </summary>
    public class ContourLineAsPolyline : IContourLine
    {
        private readonly double elevation;
        private readonly IPointD2List points;

        public ContourLineAsPolyline(double elevation, IPointD2List points)
        {
            this.elevation = elevation;
            this.points = points;
        }

        #region IIsohypse Members

        public double Elevation
        {
            get { return elevation; }
        }

        public bool IsClosed
        {
            get { return points.IsClosed; }
        }

        public IPointD2List Points
        {
            get { return points; }
        }

        public Bounds2 Bounds
        {
            get
            {
                // A new Bounds2 is built from the points on every access; nothing is cached.
                return new Bounds2(points);
            }
        }
        #endregion
    }
}
