#region Using Directives

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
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
	/// Provides an interface for storage of a list of double-precision points with a dynamic size and no duplicity checking.
	/// </summary>
	public class PointD2List : IPointD2List, IDeepCloneable
	{
		/// <summary>
		/// Kept separately from coords and must always equal coords.Count / 2. Every method that
		/// adds or removes coordinates updates both, and the iterators walk coords.Count rather
		/// than this field.
		/// </summary>
		private int pointsCount;
		/// <summary>
		/// Coordinates are interleaved: point i has X at index 2*i and Y at 2*i+1. For example,
		/// point 3 is stored at indices 6 and 7.
		/// </summary>
		private readonly List<double> coords;

		public PointD2List()
			: this(16)
		{
		}

		public PointD2List(int initialPointsCapacity)
		{
			// Capacity is counted in coordinates, so the point capacity is doubled. For example,
			// 10 points reserve 20 doubles.
			coords = new List<double>(initialPointsCapacity << 1);
		}

		//---------------------------------------------------------------------------

		#region IPointD2List Members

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
			// An empty list reports not closed. A single point is compared with itself and reports
			// closed.
			get { return pointsCount > 0 &&
						 MathExt.AlmostEquals(GetX(0), GetX(pointsCount - 1)) &&
						 MathExt.AlmostEquals(GetY(0), GetY(pointsCount - 1)); }
		}

		/// <summary>
		/// Adds the point to the end of the list.
		/// </summary>
		/// <param name="x">The X coordinate of the point.</param>
		/// <param name="y">The Y coordinate of the point.</param>
		public void AddPoint(double x, double y)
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
		public void AddPoint(IPointD2 point)
		{
			coords.Add(point.X);
			coords.Add(point.Y);
			pointsCount++;
		}

		/// <summary>
		/// Add the specified points to the end of the list.
		/// </summary>
		/// <param name="points">The points to add to the end of the list.</param>
		public void AddPoints(IPointD2List points)
		{
			// The count is bumped once per visited point. Passing this list appends one copy of
			// its current points, because the two-argument ForEachPoint reads the count once
			// before looping.
			points.ForEachPoint((x, y) => { coords.Add(x); coords.Add(y); pointsCount++; });
		}

		/// <summary>
		/// If the list has at least two points and the last point is not identical to the first point,
		/// duplicates the first point at the end of the list.
		/// </summary>
		public void CloseIfNotClosed()
		{
			// Fewer than two points cannot form a ring. This check also keeps IsClosed from being
			// read on an empty list.
			if (PointsCount < 2 || IsClosed)
			{
				return;
			}
			AddPoint(GetPointD2(0));
		}

		/// <summary>
		/// Returns a point list of the specified points.
		/// </summary>
		/// <param name="startingPointIndex">The index of the starting point.</param>
		/// <param name="pointsCount">Number of points to extract.</param>
		public IPointD2List Extract(int startingPointIndex, int pointsCount)
		{
			// The result is a fixed-size array holding copies of the coordinates. The range must
			// lie inside this list, because there is no wrap-around here.
			var list = new PointD2Array(pointsCount);
			for (var i = 0; i < pointsCount; i++)
			{
				double x, y;
				GetPoint(startingPointIndex + i, out x, out y);
				list.SetPoint(i, x, y);
			}
			return list;
		}

		/// <summary>
		/// Iterates the points and performs the specified action with point index, point X and Y coordinates as parameters.
		/// </summary>
		/// <param name="action">The action to execute.</param>
		public void ForEachPoint(System.Action<int, double, double> action)
		{
			// The count is read once, so points added by the action during iteration are not
			// visited.
			var count = coords.Count;
			for (int i = 0, point = 0; i < count; i += 2, point++)
			{
				action(point, coords[i], coords[i + 1]);
			}
		}

		/// <summary>
		/// Iterates the points within specified range and performs the specified action with point index, point X and Y
		/// coordinates as parameters.
		/// </summary>
		/// <param name="action">The action to execute.</param>
		/// <param name="startIndex">Index of the first point.</param>
		/// <param name="length">Number of points.</param>
		public void ForEachPoint(System.Action<int, double, double> action, int startIndex, int length)
		{
			// The end is exclusive and measured in coordinates. For example, startIndex 2 and
			// length 3 visit coordinates 4..9, which are points 2..4. The index passed to the
			// action is relative: the first visited point gets 0, not startIndex.
			var count = (startIndex + length) << 1;
			for (int i = startIndex << 1, point = 0; i < count; i += 2, point++)
			{
				action(point, coords[i], coords[i + 1]);
			}
		}

		/// <summary>
		/// Iterates the points and performs the specified action with point X and Y coordinates as parameters.
		/// </summary>
		/// <param name="action">The action to execute.</param>
		public void ForEachPoint(System.Action<double, double> action)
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
		[SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "1#"),
		 SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "2#")]
		public void GetPoint(int point, out double x, out double y)
		{
			var i = point << 1;
			x = coords[i];
			y = coords[i + 1];
		}

		/// <summary>
		/// Gets the point with the specified index as an instance of the <see cref="PointD2"/> class.
		/// </summary>
		/// <param name="point">The index of the point.</param>
		/// <returns>The specified point.</returns>
		public IPointD2 GetPointD2(int point)
		{
			int i = point << 1;
			return new PointD2(coords[i], coords[i + 1]);
		}

		/// <summary>
		/// Gets the X coordinate of the specified point.
		/// </summary>
		/// <param name="point">The index of the point.</param>
		/// <returns>The X coordinate.</returns>
		[SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow", MessageId = "point*2")]
		public double GetX(int point)
		{
			return coords[point * 2];
		}

		/// <summary>
		/// Gets the Y coordinate of the specified point.
		/// </summary>
		/// <param name="point">The index of the point.</param>
		/// <returns>The Y coordinate.</returns>
		[SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow", MessageId = "point*2")]
		public double GetY(int point)
		{
			return coords[point * 2 + 1];
		}

		/// <summary>
		/// Inserts the specified point at position before the point with specified index.
		/// </summary>
		/// <param name="index">The index of the point before which to insert the new point.</param>
		/// <param name="point">The point to be inserted.</param>
		[SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow", MessageId = "index*2")]
		public void InsertPointAt(int index, IPointD2 point)
		{
			// Y is inserted first at 2*index, then X at the same position pushes Y to 2*index+1.
			// Swapping the two lines would swap the coordinates. An index equal to PointsCount
			// appends.
			coords.Insert(index * 2, point.Y);
			coords.Insert(index * 2, point.X);
			pointsCount++;
		}

		/// <summary>
		/// Removes the point from the list at the specified index.
		/// </summary>
		/// <param name="index">The index of the point to remove.</param>
		public void RemovePointAt(int index)
		{
			// After X is removed, Y shifts down into the same slot, so the same index is removed
			// twice.
			var i = index << 1;
			coords.RemoveAt(i);
			coords.RemoveAt(i);
			pointsCount--;
		}

		/// <summary>
		/// Replaces the point at the specified index with a different point
		/// </summary>
		/// <param name="index">The index of the point to replace.</param>
		/// <param name="point">The point to be placed instead.</param>
		public void ReplacePointAt(int index, IPointD2 point)
		{
			var i = index << 1;
			coords[i] = point.X;
			coords[i + 1] = point.Y;
		}

		/// <summary>
		/// Reverses the order of the points in the list. First point becomes the last one, last point becomes the first one.
		/// </summary>
		public void Reverse()
		{
			// Swaps points pairwise from both ends and stops at the middle. For example, 5 points
			// swap (0,4) and (1,3), and point 2 stays in place.
			for (var i = 0; i < pointsCount; i++)
			{
				var otherIndex = pointsCount - i - 1;
				if (otherIndex <= i)
				{
					break;
				}
				var coordX = coords[i * 2];
				var coordY = coords[i * 2 + 1];
				coords[i * 2] = coords[otherIndex * 2];
				coords[i * 2 + 1] = coords[otherIndex * 2 + 1];
				coords[otherIndex * 2] = coordX;
				coords[otherIndex * 2 + 1] = coordY;
			}
		}

		/// <summary>
		/// Splits the list into two lists, the first one stays in the original geometry, the second one is returned.
		/// </summary>
		/// <param name="startIndex">Index of the first point of the second list.</param>
		/// <param name="pointsCount">Number of points in the second list.</param>
		[SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow", MessageId = "startIndex*2")]
		[SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow", MessageId = "pointsCount*2")]
		public PointD2List Split(int startIndex, int pointsCount)
		{
			// The count is set directly because AddRange bypasses AddPoint. For example,
			// startIndex 2 and pointsCount 3 move coordinates 4..9 into the result. Later points
			// then shift down in this list.
			var result = new PointD2List(pointsCount) { pointsCount = pointsCount };
			result.coords.AddRange(coords.GetRange(startIndex * 2, pointsCount * 2));
			coords.RemoveRange(startIndex * 2, pointsCount * 2);
			// The parameter shadows the field, so the field has to be named through this.
			this.pointsCount -= pointsCount;
			return result;
		}

		//---------------------------------------------------------------------------

		/// <summary>
		/// Creates a copy of the points stored in the list, useful for plotting.
		/// </summary>
		public double[] ToCoordsArray()
		{
			// The array is sized from the point count, and the point index from ForEachPoint gives
			// the slot.
			var coordsCopy = new double[pointsCount * 2];
			ForEachPoint((i, x, y) => { var j = i << 1; coordsCopy[j] = x; coordsCopy[j + 1] = y; });
			return coordsCopy;
		}

		/// <summary>
		/// Creates a copy of the points stored in the list as PointD2 instances.
		/// </summary>
		public IList<IPointD2> ToPointD2Array()
		{
			var points = new IPointD2[pointsCount];
			ForEachPoint((i, x, y) => points[i] = new PointD2(x, y));
			return points;
		}

		#endregion

        #region IDeepCloneable Members

        public object CloneDeep()
        {
            // The copy gets its own coordinate list and shares no storage with this one.
            var result = new PointD2List(pointsCount);
            result.pointsCount = pointsCount;
            coords.ForEach(c => result.coords.Add(c));
            return result;
        }

        #endregion
    }
}
