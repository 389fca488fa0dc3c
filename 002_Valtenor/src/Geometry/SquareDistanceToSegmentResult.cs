/*
 * Carries the result of a nearest-point search: the squared distance, the closest point, and the
 * index of the closest segment point. It uses the default value-type equality.
 */
using System.Diagnostics.CodeAnalysis;

namespace Valtenor.Geometry
{
	[SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes")]
	public struct SquareDistanceToSegmentResult
	{
		private int closestSegmentPoint;
		private IPointD2 closestPoint;
		private float squareDistance;

		public SquareDistanceToSegmentResult(float squareDistance, IPointD2 closestPoint)
		{
			this.squareDistance = squareDistance;
			this.closestPoint = closestPoint;
			// Assigned last so that -1 stands for no segment point when only two values are given.
			// default(SquareDistanceToSegmentResult) bypasses this and has index 0, a null point
			// and distance 0.
			closestSegmentPoint = -1;
		}

		public SquareDistanceToSegmentResult(
			float squareDistance, IPointD2 closestPoint, int closestSegmentPoint)
			: this(squareDistance, closestPoint)
		{
			this.closestSegmentPoint = closestSegmentPoint;
		}

		public IPointD2 ClosestPoint
		{
			get { return closestPoint; }
		}

		public int ClosestSegmentPoint
		{
			get { return closestSegmentPoint; }
		}

		public float SquareDistance
		{
			get { return squareDistance; }
		}
	}
}
