/*
 * A vertex of the doubly linked front used by grassfire offsetting. It keeps its point, the offset
 * at which it was created, whether it came from the input polyline, and its incoming segment
 * (Segment1) and outgoing segment (Segment2). CalculateVertexBisectorRay derives the corner angle
 * and the ray along which the vertex moves as the offset grows. The offsetting algorithm
 * intersects neighbouring rays, merges vertex pairs, and marks merged vertices as processed.
 */
using System;
using Valtenor.Common.DataStructures;

namespace Valtenor.Geometry.Algorithms.Polylines.Offsetting {
	public class GrassfireActiveVertex : IDoublyLinkedListNode<GrassfireActiveVertex> {
		private IPointF2 point;
		private readonly float offset;
		private readonly bool isOriginalPoint;
		private LineF2 segment1;
		private LineF2 segment2;

		private GrassfireActiveVertex previousVertex;
		private GrassfireActiveVertex nextVertex;

		private Ray bisectorRay;
		private float cornerAngle;
		private bool isProcessed;

		public GrassfireActiveVertex(IPointF2 point, float offset, bool isOriginalPoint) {
			this.point = point;
			this.offset = offset;
			this.isOriginalPoint = isOriginalPoint;
		}

		public IPointF2 Point {
			get { return point; }
		}

		public float Offset {
			get { return offset; }
		}

		public bool IsOriginalPoint {
			get { return isOriginalPoint; }
		}

		public GrassfireActiveVertex Previous {
			get { return previousVertex; }
			set { previousVertex = value; }
		}

		public bool HasNext {
			get { return nextVertex != null; }
		}

		public bool HasPrevious {
			get { return previousVertex != null; }
		}

		public GrassfireActiveVertex Next {
			get { return nextVertex; }
			set { nextVertex = value; }
		}

		public Ray BisectorRay {
			get { return bisectorRay; }
		}

		public float CornerAngle {
			get { return cornerAngle; }
		}

		public bool IsProcessed {
			get { return isProcessed; }
		}

		public LineF2 Segment1 {
			get { return segment1; }
			set { segment1 = value; }
		}

		public LineF2 Segment2 {
			get { return segment2; }
			set { segment2 = value; }
		}

		/// <summary>
		/// Returns false only when both segments exist without sharing end points and their
		/// supporting rays meet at an infinite point; every other path sets the bisector and
		/// returns true.
		/// </summary>
		public bool CalculateVertexBisectorRay(float sign, GrassfireBisectorIntersection queueEvent) {
			if (segment1 == null
			    || segment2 == null) {
				// A vertex with only one segment gets a corner angle of pi, a straight angle.
				cornerAngle = MathExt.FloatPI;
			} else {
				cornerAngle = GeometryUtils.CornerAngle(segment1, segment2, sign);
			}

			// This branch runs when the two segments do not share an end point, as for a merged
			// vertex whose segments came from non-adjacent vertices; the bisector then starts
			// where the two segment lines meet. Vertices whose segments join head to tail fall
			// through to the later branches.
			if (segment1 != null
			    && segment2 != null
			    && !segment1.P2.Equals(segment2.P1)
			    && !segment2.P2.Equals(segment1.P1)) {
				// both normal vertex
				IPointF2 linesIntersectionPoint = segment1.ToRay().FindIntersectionWithNonparallelRay(segment2.ToRay());
				if (double.IsInfinity(linesIntersectionPoint.X)) {
					return false;
				}
				// Points from the lines' intersection towards segment2's end, or towards
				// segment1's start when the intersection is that end point.
				Ray cornerRay = !linesIntersectionPoint.Equals(segment2.P2)
					                ? Ray.FromPoints(linesIntersectionPoint, segment2.P2)
					                : Ray.FromPoints(linesIntersectionPoint, segment1.P1);
				// When the corner ray runs against segment2's direction on either axis, the
				// rotated ray is flipped afterwards.
				bool invertRay = Math.Sign(cornerRay.D.X) * Math.Sign(segment2.DX) < 0
				                 || Math.Sign(cornerRay.D.Y) * Math.Sign(segment2.DY) < 0;

				bisectorRay = cornerRay.ConstructRotatedRay(MathExt.ChangeSign(-cornerAngle / 2f, sign));
				if (invertRay) {
					bisectorRay = bisectorRay.Inverted;
				}

				return true;
			} else if (queueEvent != null) {
				// A merged vertex whose segments still join copies its angle and ray from one of
				// the merged pair: from Vertex2 when Vertex1 has no incoming segment, otherwise
				// from Vertex1.
				if (queueEvent.Vertex1.segment1 == null) {
					cornerAngle = queueEvent.Vertex2.cornerAngle;
					bisectorRay = queueEvent.Vertex2.bisectorRay;
				} else {
					cornerAngle = queueEvent.Vertex1.cornerAngle;
					bisectorRay = queueEvent.Vertex1.bisectorRay;
				}
			} else if (segment2 != null) {
				// starting point
				bisectorRay = segment2.ToRay().ConstructRotatedRay(MathExt.ChangeSign(-cornerAngle / 2f, sign));
			} else {
				// ending point
				bisectorRay = segment1.ToRayInverted().ConstructRotatedRay(MathExt.ChangeSign(cornerAngle / 2f, sign));
			}

			return true;
		}

		public void MarkAsProcessed() {
			isProcessed = true;
		}
	}
}
