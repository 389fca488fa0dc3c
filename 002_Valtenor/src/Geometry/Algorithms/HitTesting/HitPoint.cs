/*
 * Holds one polyline vertex found near a test point: its index in the point list and its squared
 * distance from that point.
 */
namespace Valtenor.Geometry.Algorithms.HitTesting {
	public class HitPoint {
		private float squareDistance;
		private int pointIndex;

		public HitPoint(int pointIndex, float squareDistance) {
			this.pointIndex = pointIndex;
			this.squareDistance = squareDistance;
		}

		public float SquareDistance {
			get { return squareDistance; }
		}

		public int PointIndex {
			get { return pointIndex; }
		}
	}
}
