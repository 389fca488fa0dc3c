#region Using Directives

using System.Collections.Generic;
using Valtenor.Common;
using System;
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
	/// Provides an interface for storage of a list of points with a dynamic size and no duplicity checking.
	/// </summary>
	public class PointF2List : IPointF2List
	{
		/// <summary>
		/// Must always equal coords.Count / 2. Every add updates both.
		/// </summary>
		private int pointsCount;
		/// <summary>
		/// Interleaved as X at 2*i and Y at 2*i+1.
		/// </summary>
		private readonly List<float> coords;

		public PointF2List(int initialCapacity)
		{
			// Capacity is counted in coordinates, so the point capacity is doubled.
			coords = new List<float>(initialCapacity << 1);
		}

		//---------------------------------------------------------------------------

		#region IPointF2List Members

		/// <summary>
		/// Gets the number of points stored in the list.
		/// </summary>
		public int PointsCount
		{
			get { return pointsCount; }
		}

		/// <summary>
		/// Gets a value indicating whether the first and last points of the list are identical.
		/// </summary>
		public bool IsClosed
		{
			// An empty list reports not closed, and a single point reports closed.
			get { return pointsCount > 0 &&
						 MathExt.AlmostEquals(GetX(0), GetX(pointsCount - 1)) &&
						 MathExt.AlmostEquals(GetY(0), GetY(pointsCount - 1)); }
		}

		/// <summary>
		/// Adds the point to the end of the list.
		/// </summary>
		/// <param name="x">The X coordinate of the point.</param>
		/// <param name="y">The Y coordinate of the point.</param>
		public void AddPoint(float x, float y)
		{
			// X must go in before Y to keep the interleaved layout.
			coords.Add(x);
			coords.Add(y);
			pointsCount++;
		}

		/// <summary>
		/// Adds the point to the end of the list.
		/// </summary>
		/// <param name="point">The point to add to the end of the list.</param>
		public void AddPoint(IPointF2 point)
		{
			coords.Add(point.X);
			coords.Add(point.Y);
			pointsCount++;
		}

        /// <summary>
        /// Add the specified points to the end of the list.
        /// </summary>
        /// <param name="points">The points to add to the end of the list.</param>
        public void AddPoints(IPointF2List points)
        {
            // Passing this list appends one copy of its current points, because the iterator reads
            // the count before the loop.
            points.ForEachPoint((x, y) => { coords.Add(x); coords.Add(y); pointsCount++; });
        }

		/// <summary>
		/// Returns a point list of the specified points.
		/// </summary>
		/// <param name="startingPointIndex">The index of the starting point.</param>
		/// <param name="pointsCount">Number of points to extract.</param>
		/// <param name="isPolygon">If set to <c>true</c> then the region wraps around the end of the list.</param>
		/// <param name="skipLastPointIfCircular">If set to <c>true</c> and <c>isPolygon</c> is set as well,
		/// the circular region will not include the first point twice.</param>
		public IPointF2List Extract(int startingPointIndex, int pointsCount, bool isPolygon, bool skipLastPointIfCircular)
		{
			// Copies the whole list into a PointF2Array first, so the cost grows with the list
			// size rather than the extracted count. Negative starts and wrap-around follow
			// PointF2Array.Extract.
			return new PointF2Array(this).Extract(startingPointIndex, pointsCount, isPolygon, skipLastPointIfCircular);
		}

		/// <summary>
		/// Iterates the points and performs the specified action with point index, point X and Y coordinates as parameters.
		/// </summary>
		/// <param name="action">The action to execute.</param>
		public void ForEachPoint(System.Action<int, float, float> action)
		{
			// The count is read once, so points added by the action are not visited.
			var count = coords.Count;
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
			for (int i = 0, count = coords.Count; i < count; i += 2)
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
		/// Creates a copy of the points stored in the list, useful for plotting.
		/// </summary>
		public float[] ToCoordsArray()
		{
			// The array is sized from the point count, and the point index from ForEachPoint gives
			// the slot.
			var coordsCopy = new float[pointsCount * 2];
			ForEachPoint((i, x, y) => { var j = i << 1; coordsCopy[j] = x; coordsCopy[j + 1] = y; });
			return coordsCopy;
		}

		/// <summary>
		/// Creates a separated string out of the list of coordinates.
		/// </summary>
		public string ToCoordsListString()
		{
			// Round-trip "R" format with the invariant culture keeps the text independent of the
			// current culture's decimal separator. All stored coordinates are written.
			return coords.Concat(c => c.ToString("R", CultureInfo.InvariantCulture), ", ");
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

		#endregion
    }
}
