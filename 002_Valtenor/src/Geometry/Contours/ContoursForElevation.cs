using System.Collections.Generic;

namespace Valtenor.Geometry.Contours
{
    /// <summary>
    /// All contour lines at one elevation, kept in the order they were added.
    /// </summary>
    public class ContoursForElevation : IContoursForElevation
    {
        private readonly double elevation;
        private readonly List<IContourLine> lines = new List<IContourLine>();

        public ContoursForElevation(double elevation)
        {
            this.elevation = elevation;
        }

        public double Elevation
        {
            get { return this.elevation; }
        }

        public bool IsEmpty
        {
            get { return this.lines.Count == 0; }
        }

        /// <summary>
        /// The bounds covering all lines, recomputed on each access; not set when there are no
        /// lines.
        /// </summary>
        public Bounds2 Bounds
        {
            get
            {
                Bounds2 bounds = new Bounds2();
                foreach (IContourLine line in this.lines)
                {
                    bounds.ExtendWith(line.Bounds);
                }

                return bounds;
            }
        }

        public void AddContourLine(IContourLine contourLine)
        {
            this.lines.Add(contourLine);
        }

        public IEnumerable<IContourLine> EnumerateLines()
        {
            return this.lines;
        }
    }
}
