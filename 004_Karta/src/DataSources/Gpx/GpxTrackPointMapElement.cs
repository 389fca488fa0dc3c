/*
 * Touchable map element for a single GPX track point, created by GpxTrackMapElement for each point
 * hit during a touch test. It reports the point's geographic position both as its bounds and as
 * its single edge, and offers no menu items. It compares equal to another element wrapping the
 * same point object.
 */
using System.Collections.Generic;

using Valtenor.Cartography;
using Valtenor.Cartography.AutoLabelPlacement;
using Valtenor.Geometry;
using Valtenor.GpsLibrary.Gpx;
using Valtenor.MapProjections;

using Karta.MapControlling;
using Karta.Painting;

using Deska.Texo.Menus;

namespace Karta.DataSources.Gpx
{
    public partial class GpxTrackPointMapElement : ITouchableMapElement
    {
        private readonly ITrackPoint point;
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        private readonly ITrack track;
        private readonly int ownerLayerId;

        public GpxTrackPointMapElement (ITrackPoint point, ITrack track, int ownerLayerId)
        {
            this.point = point;
            this.track = track;
            this.ownerLayerId = ownerLayerId;
        }

        public int OwnerLayerId
        {
            get { return ownerLayerId; }
        }

        public object EditableObject
        {
            get { return this; }
        }

        public IGeometryBounds ElementGeoBounds
        {
            get
            {
                // A degenerate rectangle at the point's X and Y, tagged with SRID 4326.
                return new RectangularGeometryBounds (
                    4326, new Bounds2 (point.Point.X, point.Point.Y));
            }
        }

        public IPointD2List ListElementEdges (IMapProjectionSystem mapProjection)
        {
            // Returns the point's location as a one-point list without using mapProjection.
            return new PointD2Array((IPointD2)point.Location);
        }

        public IList<MenuItem> ListElementMenuItems ()
        {
            return new List<MenuItem>();
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
        public override bool Equals (object obj)
        {
            if (obj == null || !(obj is GpxTrackPointMapElement)) {
                return false;
            }

            var o = obj as GpxTrackPointMapElement;
            // Compares the wrapped point by reference, so the track and layer id affect neither
            // equality nor the hash code.
            return (point == o.point);
        }

        public override int GetHashCode ()
        {
            return point.GetHashCode ();
        }
    }
}
