/*
 * Records the point where the bisector rays of two neighbouring active vertices meet, the two
 * vertices, and MaxAbsOffset, the offset at which they meet. The offsetting algorithm queues these
 * by that offset and merges each pair into one vertex.
 */
namespace Valtenor.Geometry.Algorithms.Polylines.Offsetting {
	public class GrassfireBisectorIntersection {
		private readonly IPointF2 intersectionPoint;
		private readonly GrassfireActiveVertex vertex1;
		private readonly GrassfireActiveVertex vertex2;
		private readonly float maxAbsOffset;

		public GrassfireBisectorIntersection(IPointF2 intersectionPoint, GrassfireActiveVertex vertex1, GrassfireActiveVertex vertex2, float maxAbsOffset) {
			this.intersectionPoint = intersectionPoint;
			this.vertex1 = vertex1;
			this.vertex2 = vertex2;
			this.maxAbsOffset = maxAbsOffset;
		}

		public IPointF2 IntersectionPoint {
			get { return intersectionPoint; }
		}

		public GrassfireActiveVertex Vertex1 {
			get { return vertex1; }
		}

		public GrassfireActiveVertex Vertex2 {
			get { return vertex2; }
		}

		public float MaxAbsOffset {
			get { return maxAbsOffset; }
		}
	}
}
