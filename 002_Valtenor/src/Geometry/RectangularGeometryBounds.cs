/*
 * Axis-aligned bounds in a given SRID, wrapping a BoundingBox. They answer intersection,
 * containment, emptiness and serialization through that box. Offset returns a new translated
 * instance instead of changing this one. Equality and hashing both come from the box alone, so
 * equal objects hash alike. An instance equals only another RectangularGeometryBounds, never a
 * NullGeometryBounds.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Valtenor.Geometry
{
	public class RectangularGeometryBounds : IGeometryBounds, IEquatable<IGeometryBounds>
	{
		private readonly int srid;

		private BoundingBox bbox;

		public RectangularGeometryBounds(int srid, Bounds2 bounds)
		{
			this.srid = srid;
			// A null bounds throws ArgumentNullException. The box then stores the result of
			// bounds.Clone() rather than the caller's object.
			if (bounds == null)
				throw new ArgumentNullException("bounds");
			bbox = new BoundingBox(srid, bounds.Clone());
		}

		public RectangularGeometryBounds(int srid, double minX, double minY, double maxX, double maxY)
		{
			this.srid = srid;
			bbox = new BoundingBox(srid, minX, minY, maxX, maxY);
		}

		#region IEquatable<IGeometryBounds> Members

		[SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
		public bool Equals(IGeometryBounds other)
		{
			// Any other IGeometryBounds implementation, including NullGeometryBounds, is unequal
			// even when its box matches.
			if (!(other is RectangularGeometryBounds))
				return false;
			RectangularGeometryBounds typedOther = (RectangularGeometryBounds)other;
			return bbox.Equals(typedOther.bbox);
		}

		#endregion

		#region IGeometryBounds Members

		public int Srid
		{
			get { return srid; }
		}

		public bool IsEmpty
		{
			// Emptiness follows the box's IsSet flag; the coordinates are not inspected.
			get { return (!bbox.IsSet); }
		}

		public Bounds2 Bounds
		{
			get { return bbox.Bounds; }
		}

		public BoundingBox BoundingRectangle
		{
			get { return bbox; }
		}

		/// <summary>
		/// Returns a single polygon with the box's four corners, built by
		/// MultipolygonD.FromRectangle.
		/// </summary>
		public IMultipolygonD ConstructBoundingPolygon()
		{
			return MultipolygonD.FromRectangle(
				bbox.Bounds.MinX, bbox.Bounds.MinY, bbox.Bounds.MaxX, bbox.Bounds.MaxY);
		}

		public bool IntersectsWith(Bounds2 bounds)
		{
			return bbox.Bounds.IntersectsWith(bounds);
		}

		public IGeometryBounds Offset(IPointD2 delta)
		{
			// Both corners move by the same delta, and the result keeps this SRID. For example,
			// (0,0)-(2,2) offset by (1,-1) becomes (1,-1)-(3,1).
			Bounds2 offsetBounds = new Bounds2(bbox.Bounds.MinPoint.Add(delta), bbox.Bounds.MaxPoint.Add(delta));
			return new RectangularGeometryBounds(srid, offsetBounds);
		}

		public string SerializeToString()
		{
			return bbox.ToString();
		}

		public bool IsInside(double x, double y)
		{
			return bbox.Bounds.IsInside(x, y);
		}

		#region overrides
		[SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
		public override bool Equals(object obj)
		{
			if (!(obj is RectangularGeometryBounds))
				return false;
			// The cast makes overload resolution choose Equals(IGeometryBounds) over
			// Equals(object), so the call does not recurse.
			return Equals((RectangularGeometryBounds)obj);
		}

		public override int GetHashCode()
		{
			return bbox.GetHashCode();
		}

		public override string ToString()
		{
			return SerializeToString();
		}


		#endregion

		#endregion
	}
}
