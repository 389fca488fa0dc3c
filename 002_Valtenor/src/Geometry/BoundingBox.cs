#region Using Directives

using System.Diagnostics.CodeAnalysis;
using System.Globalization;

#endregion

#region Coding Conventions (see CodingConventions.txt)

// 1. Use "#define CODE_ANALYSIS" in Debug mode on developement workstations
// 3. Use var when type can be determined during compilation
// 4. Don't declare protected fields in public class - use properties instead
// 6. If migrating old code, comment-out "#define CODE_ANALYSIS" until all warnings are corrected.
// 7. Every DLL should have its own warning/error numbers

#endregion

namespace Valtenor.Geometry
{
	/// <summary>
	/// Stores minimal and maximal X and Y coordinates of a geometry object and its SRID.
	/// </summary>
	public class BoundingBox : System.IEquatable<BoundingBox>
	{
		private readonly int srid;
		private readonly Bounds2 bounds;

		/// <summary>
		/// A zero bounding box with SRID 0.
		/// </summary>
		private static readonly BoundingBox zero = new BoundingBox(0, Bounds2.Zero);

		/// <summary>
		/// A zero bounding box with SRID 0.
		/// </summary>
		public static BoundingBox Zero
		{
			get { return zero; }
		}

		//---------------------------------------------------------------------------

		/// <summary>
		/// Initializes a new instance of the <see cref="BoundingBox" /> class.
		/// </summary>
		/// <param name="srid">The spatial reference ID.</param>
		public BoundingBox(int srid)
		{
			this.srid = srid;
			bounds = new Bounds2();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BoundingBox" /> class.
		/// </summary>
		/// <param name="srid">The spatial reference ID.</param>
		/// <param name="bounds">The 2D bounds.</param>
		public BoundingBox(int srid, Bounds2 bounds)
		{
			this.srid = srid;
			this.bounds = bounds;
			// Only set bounds are normalized. Unset bounds are kept as given.
			if (this.bounds.IsSet)
			{
				this.bounds.Normalize();
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BoundingBox" /> class.
		/// </summary>
		/// <param name="srid">The spatial reference ID.</param>
		/// <param name="minX">The minimal X coordinate.</param>
		/// <param name="minY">The minimal Y coordinate.</param>
		/// <param name="maxX">The maximal X coordinate.</param>
		/// <param name="maxY">The maximal Y coordinate.</param>
		public BoundingBox(int srid, double minX, double minY, double maxX, double maxY)
		{
			this.srid = srid;
			bounds = new Bounds2(minX, minY, maxX, maxY);
			if (bounds.IsSet)
			{
				// Same rule as above: normalize only when set.
				bounds.Normalize();
			}
		}

		//---------------------------------------------------------------------------

		/// <summary>
		/// Gets the spatial reference ID.
		/// </summary>
		public int Srid
		{
			get { return srid; }
		}

		/// <summary>
		/// Gets the bounds.
		/// </summary>
		public Bounds2 Bounds
		{
			get { return bounds; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance is not empty.
		/// </summary>
		public bool IsSet
		{
			// Requires both a non-null bounds instance and set bounds.
			get { return bounds != null && bounds.IsSet; }
		}

		/// <summary>
		/// Gets the union of this bounding box and the other bounding box.
		/// </summary>
		/// <param name="otherBbox">The other bbox.</param>
		/// <returns>The union of the two bounding boxes.</returns>
		/// <exception cref="System.InvalidOperationException">Thrown if the two
		/// spatial references are not the same.</exception>
		public BoundingBox Union(BoundingBox otherBbox)
		{
			// We might have .Union(zero);
			if (otherBbox.Equals(Zero))
			{
				// Returns this same instance. The SRID check is skipped, so the SRID 0 zero box
				// can be combined with a box of any SRID. A null argument throws
				// NullReferenceException on the Equals call.
				return this;
			}
			
			// We need to ensure we can union!
			if (srid != otherBbox.srid)
			{
				// Coordinates in different spatial references cannot be merged.
				throw new System.InvalidOperationException("The two SRIDs do not match.");
			}

			// Always a new box, normalized by the constructor when set.
			return new BoundingBox(srid, bounds.Union(otherBbox.bounds));
		}

        /// <summary>
        /// Gets the bounding box converted to an instance of <see cref="RectangularGeometryBounds"/>.
        /// </summary>
        /// <returns>The instance of <see cref="RectangularGeometryBounds"/>.</returns>
        public RectangularGeometryBounds ToRect()
        {
            return new RectangularGeometryBounds(srid, bounds);
        }

		//---------------------------------------------------------------------------

		#region IEquatable<BoundingBox> Members

		/// <summary>
		/// Determines whether the specified <see cref="T:BoundingBox" /> is equal to the current <see cref="T:BoundingBox" />.
		/// </summary>
		/// <param name="other">The <see cref="T:BoundingBox" /> to compare with the current <see cref="T:BoundingBox" />.</param>
		/// <returns>
		/// 	<c>true</c> if the specified <see cref="T:BoundingBox" /> is equal to the current
		/// <see cref="T:BoundingBox" />; otherwise, <c>false</c>.
		/// </returns>
		public bool Equals(BoundingBox other)
		{
			// Boxes are equal only with the same SRID and equal bounds. A null argument throws
			// NullReferenceException here.
			return srid == other.srid && bounds.Equals(other.bounds);
		}

		#endregion

		//---------------------------------------------------------------------------

		#region Object Members

		/// <summary>
		/// Determines whether the specified <see cref="System.Object" /> is equal to this instance.
		/// </summary>
		/// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
		/// <returns>
		/// 	<c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
		/// </returns>
		[SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
		public override bool Equals(object obj)
		{
			// Null and other types return false before the typed overload is reached.
			if (obj is BoundingBox == false)
			{
				return false;
			}
			return Equals((BoundingBox)obj);
		}

		/// <summary>
		/// Returns a hash code for this instance.
		/// </summary>
		/// <returns>
		/// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
		/// </returns>
		public override int GetHashCode()
		{
			// Combines the same two fields Equals compares, so equal boxes hash alike as long as
			// Bounds2 keeps its own hash consistent with its Equals.
			return srid.GetHashCode() ^ bounds.GetHashCode();
		}

		/// <summary>
		/// Returns a <see cref="System.String" /> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String" /> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			if (IsSet)
			{
				// The invariant culture keeps '.' as the decimal separator. For example: srid=5,
				// (1,2,3,4).
				return string.Format(CultureInfo.InvariantCulture, "srid={0}, ({1},{2},{3},{4})", srid,
					bounds.MinX, bounds.MinY, bounds.MaxX, bounds.MaxY);
			}
			else
			{
				return string.Format(CultureInfo.InvariantCulture, "srid={0}, (not set)", srid);
			}
		}

		#endregion
	}
}
