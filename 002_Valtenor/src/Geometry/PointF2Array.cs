#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Valtenor.Common;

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
	/// Provides an interface for storage of a constant-sized list of single-precision points.
	/// </summary>
	public class PointF2Array : IPointF2List
	{
		/// <summary>
		/// The length is fixed at construction, but pointsCount may be smaller than coords.Length /
		/// 2. Iteration and copying are bounded by pointsCount, not by the array length.
		/// </summary>
		private readonly float[] coords;
		private int pointsCount;

		/// <summary>
		/// Initializes a new instance of the <see cref="PointF2Array"/> class.
		/// </summary>
		/// <param name="pointsCount">Number of points for the array to hold.</param>
		[SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow", MessageId = "pointsCount*2")]
		public PointF2Array(int pointsCount)
		{
			this.pointsCount = pointsCount;
			// New points start at (0,0).
			coords = new float[pointsCount * 2];
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PointF2Array"/> class.
		/// </summary>
		/// <param name="points">The list of points to be used for initialization.</param>
		public PointF2Array(IPointF2List points)
		{
			pointsCount = points.PointsCount;
			coords = new float[pointsCount * 2];
			// Coordinates are copied, so later changes to the source list do not affect this
			// array.
			points.ForEachPoint((i, x, y) => { var j = i << 1; coords[j] = x; coords[j + 1] = y; });
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PointF2Array"/> class.
		/// </summary>
		/// <param name="coords">The X and Y coordinates of the points.</param>
		public PointF2Array(params float[] coords)
		{
			// With an odd number of values the trailing one is ignored. For example, 5 values give
			// 2 points.
			pointsCount = coords.Length / 2; // Integer division
			// The passed array is used as storage without copying, so the caller and this instance
			// share it.
			this.coords = coords;
		}

		//---------------------------------------------------------------------------

		#region IPointF2List Members

		/// <summary>
		/// Gets the number of points stored in the list.
		/// </summary>
		public int PointsCount
		{
			get { return pointsCount; }
			// Setting the count does not resize the array. For reads to stay in range, the count
			// must not exceed coords.Length / 2.
			set { pointsCount = value; }
		}

		/// <summary>
		/// Gets a value indicating whether the first and last points of the list are identical.
		/// </summary>
        /// <exception cref="System.InvalidOperationException">Thrown when the list is empty.</exception>
		public bool IsClosed
		{
			get
			{
				// An empty array is rejected with InvalidOperationException before any index
				// lookup.
				if (pointsCount == 0)
				{
					throw new System.InvalidOperationException("There are no points.");
				}
				return MathExt.AlmostEquals(GetX(0), GetX(pointsCount - 1)) &&
					   MathExt.AlmostEquals(GetY(0), GetY(pointsCount - 1));
			}
		}

        /// <summary>
        /// Returns a point list of the specified points.
        /// </summary>
        /// <param name="startingPointIndex">The index of the starting point.</param>
        /// <param name="pointsCount">Number of points to extract.</param>
        /// <param name="isPolygon">If set to <c>true</c> then the region is limited to <c>[0..PointsCount)</c>
        /// rather than <c>[0..infinity)</c>.</param>
        /// <param name="skipLastPointIfCircular">If set to <c>true</c> and <c>isPolygon</c> is set as well,
        /// the circular region will not include the first point twice
        /// (second time as the last point in the list).</param>
        [SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow", MessageId = "pointsCount-1"),
		 SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow", MessageId = "pointsCount*2")]
        public IPointF2List Extract(int startingPointIndex, int pointsCount, bool isPolygon, bool skipLastPointIfCircular)
		{
            // Without polygon mode there is no negative index or wrap-around, so the whole range
            // must fit inside the array.
            if (!isPolygon)
            {
                var result = new PointF2Array(pointsCount);
                Array.Copy(this.coords, startingPointIndex * 2, result.coords, 0, pointsCount * 2);
                return result;
            }

            // Only in polygon mode is a negative start counted from the end. For example, -1 with
            // 10 points becomes 9.
            if (startingPointIndex < 0)
            {
                startingPointIndex += this.pointsCount;
            }

            // Linear extraction
            if (startingPointIndex + pointsCount <= this.pointsCount)
            {
                var result = new PointF2Array(pointsCount);
                Array.Copy(this.coords, startingPointIndex * 2, result.coords, 0, pointsCount * 2);
                return result;
            }

            // Circular extraction
            var linearCount = this.pointsCount - startingPointIndex;
            // Wrapping past the end is handled here. For example, with 10 points, start 8 and
            // count 5, points 8-9 are copied, then points 0-2. With the skip flag, point 9 is
            // dropped as a duplicate of point 0, giving 8, 0, 1, 2.
            if (skipLastPointIfCircular)
            {
                --linearCount;
                --pointsCount;
            }
            // Sized after the skip adjustment, so the result holds the reduced count.
            var result2 = new PointF2Array(pointsCount);
            Array.Copy(this.coords, startingPointIndex * 2, result2.coords, 0, linearCount * 2);

            var circularCount = pointsCount - linearCount;
            // The wrapped part always restarts at point 0.
            Array.Copy(this.coords, 0, result2.coords, linearCount * 2, circularCount * 2);

            return result2;
		}

		/// <summary>
		/// Iterates the points and performs the specified action with point index, point X and Y coordinates as parameters.
		/// </summary>
		/// <param name="action">The action to execute.</param>
		public void ForEachPoint(System.Action<int, float, float> action)
		{
			// Bounded by pointsCount, so unused trailing slots in coords are never visited.
			var count = pointsCount << 1;
			for (int i = 0, point = 0; i < count; i += 2, point++)
			{
				action(point, coords[i], coords[i + 1]);
			}
		}

		/// <summary>
		/// Iterates the points and performs the specified action with point X and Y coordinates as parameters.
		/// </summary>
		/// <param name="action">The action to execute.</param>
		public void ForEachPoint(System.Action<float, float> action)
		{
			var pointsCount = this.pointsCount << 1;
			for (var i = 0; i < pointsCount; i += 2)
			{
				action(coords[i], coords[i + 1]);
			}
		}

		/// <summary>
		/// Gets the specified point.
		/// </summary>
		/// <param name="point">The point.</param>
		/// <param name="x">The X coordinate.</param>
		/// <param name="y">The Y coordinate.</param>
		[SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "1#"),
		 SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "2#")]
		public void GetPoint(int point, out float x, out float y)
		{
			var i = point << 1;
			x = coords[i];
			y = coords[i + 1];
		}

		/// <summary>
		/// Gets the point with the specified index as an instance of the <see cref="PointF2"/> class.
		/// </summary>
		/// <param name="point">The index of the point.</param>
		/// <returns>The specified point.</returns>
		public IPointF2 GetPointF2(int point)
		{
			int i = point << 1;
			return new PointF2(coords[i], coords[i + 1]);
		}

		/// <summary>
		/// Gets the X coordinate of the specified point.
		/// </summary>
		/// <param name="point">The index of the point.</param>
		/// <returns>The X coordinate.</returns>
		[SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow", MessageId = "point*2")]
		public float GetX(int point)
		{
			return coords[point * 2];
		}

		/// <summary>
		/// Gets the Y coordinate of the specified point.
		/// </summary>
		/// <param name="point">The index of the point.</param>
		/// <returns>The Y coordinate.</returns>
		[SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow", MessageId = "point*2")]
		public float GetY(int point)
		{
			return coords[point * 2 + 1];
		}

		//---------------------------------------------------------------------------

		/// <summary>
		/// Returns the coordinates of the points. The internal array is returned directly if it holds exactly
		/// <c>PointsCount * 2</c> coordinates, otherwise a trimmed copy is returned.
		/// </summary>
		public float[] ToCoordsArray()
		{
			var count = pointsCount * 2;
			// No copy is made in this case, so writes to the result change this instance's points.
			if (coords.Length == count)
			{
				return coords;
			}
			var list = new float[count];
			Array.Copy(coords, list, count);
			return list;
		}

		/// <summary>
		/// Creates a copy of the points stored in the list as PointF2 instances.
		/// </summary>
		public IList<IPointF2> ToPointF2Array()
		{
			var points = new IPointF2[pointsCount];
			ForEachPoint((i, x, y) => points[i] = new PointF2(x, y));
			return points;
		}

		/// <summary>
		/// Sets new value of point.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="x">The new X coordinate.</param>
		/// <param name="y">The new Y coordinate.</param>
		public void SetPoint(int index, float x, float y)
		{
			// The index is only limited by the array length, not by PointsCount.
			var i = index << 1;
			coords[i] = x;
			coords[i + 1] = y;
		}

		/// <summary>
		/// Sets new value of point.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="point">The new point.</param>
		public void SetPoint(int index, IPointF2 point)
		{
			var i = index << 1;
			coords[i] = point.X;
			coords[i + 1] = point.Y;
		}

		/// <summary>
		/// Creates a separated string out of the array of coordinates.
		/// </summary>
		public string ToCoordsListString()
		{
			// We dont want to serialize excess points from the .coords array.
			return coords.Concat(c => c.ToString("R", CultureInfo.InvariantCulture), ", ", 0, pointsCount*2);
		}

		#endregion
	}
}
