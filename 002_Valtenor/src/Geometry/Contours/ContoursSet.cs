/*
 * Groups contour lines by elevation, one IContoursForElevation per distinct value, in a dictionary
 * keyed on the exact double elevation. AddContour creates a group on demand, while AddElevation
 * rejects a second group for an elevation already present. BoundingBox merges the bounds of all
 * groups and tags the result with this set's SRID.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Valtenor.Geometry.Contours
{
    /// <summary>
    /// A collection of several ContourLines which define the heights on a piece of terrain
    /// </summary>
    public class ContoursSet : IContoursSet
    {
        private readonly int srid;
        private Dictionary<double, IContoursForElevation> elevations = new Dictionary<double, IContoursForElevation>();

        /// <summary>
        /// Contours read without a spatial reference (a shapefile has none) are taken as WGS 84
        /// longitude/latitude (SRID 4326), the reference of the DEMs they are made from.
        /// </summary>
        public ContoursSet()
            : this(4326)
        {
        }

        public ContoursSet(int srid)
        {
            this.srid = srid;
        }

        public int Srid
        {
            get { return this.srid; }
        }

        public BoundingBox BoundingBox
        {
            get
            {
                Bounds2 accumulatedBounds = new Bounds2();
                foreach (IContoursForElevation contours in this.elevations.Values)
                {
                    accumulatedBounds.ExtendWith(contours.Bounds);
                }

                return new BoundingBox(this.srid, accumulatedBounds);
            }
        }

        public void Clear()
        {
            this.elevations.Clear();
        }

        public void AddElevation(IContoursForElevation elevation)
        {
            // Dictionary.Add throws ArgumentException if a group for this elevation already
            // exists.
            this.elevations.Add(elevation.Elevation, elevation);
        }

        public void AddContour(IContourLine contourLine)
        {
            double contourElevation = contourLine.Elevation;
            // Elevations match only when exactly equal, so 100.0 and 100.0000001 make separate
            // groups.
            if (!this.elevations.ContainsKey(contourElevation))
            {
                ContoursForElevation contoursForElevation = new ContoursForElevation(contourElevation);
                this.AddElevation(contoursForElevation);
            }

            this.GetContoursForElevation(contourElevation).AddContourLine(contourLine);
        }

        public IEnumerable<IContoursForElevation> EnumerateElevations()
        {
            return this.elevations.Values;
        }
        
        public IEnumerable<IContoursForElevation> EnumerateElevations(Func<double, bool> elevationFilter)
        {
            // The filter runs lazily, once per elevation key, each time the result is enumerated.
            return this.elevations.Where(elev => elevationFilter.Invoke(elev.Key)).Select(elev => elev.Value);
        }

        public IContoursForElevation GetContoursForElevation(double elevation)
        {
            // Throws KeyNotFoundException for an elevation with no group; HasContoursForElevation
            // can check first.
            return this.elevations[elevation];
        }

        public bool HasContoursForElevation(double elevation)
        {
            return this.elevations.ContainsKey(elevation);
        }
    }
}
