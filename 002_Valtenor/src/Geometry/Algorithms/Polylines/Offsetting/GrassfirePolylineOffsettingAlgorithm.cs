/*
 * Offsets a polyline by a signed distance using a grassfire approach. Input points become a doubly
 * linked list of active vertices, each given a corner angle and a bisector ray, and near-straight
 * or repeated corners are pruned. Intersections of neighbouring bisectors that fall within the
 * offset are queued; each popped event merges two vertices into one, which gets a new bisector and
 * a new candidate event. The surviving vertices are then pushed out along their bisectors, with
 * miter cuts at sharp corners, to build the result. Any exception is logged and yields an empty
 * list.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Valtenor.Common.DataStructures;
using Valtenor.Geometry.Visualization;
using Valtenor.DataStructures;

namespace Valtenor.Geometry.Algorithms.Polylines.Offsetting {
	public class GrassfirePolylineOffsettingAlgorithm : IPolylineOffsettingAlgorithm {
		private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(GrassfirePolylineOffsettingAlgorithm));

		public IGeometrySpace Space { get; set; }

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public IPointF2List OffsetPolyline(IPointF2List points, float offset, PolylineOffsettingSettings settings) {
			// Inputs above the configured point limit return an empty list without further work.
			if (points.PointsCount > settings.MaxSupportedPolylinePointsCount) {
				return new PointF2Array(0);
			}

			try {
				// The absolute offset bounds which bisector intersections are queued, and its sign
				// selects the side the offset goes to.
				float precision = Math.Abs(offset);
				var sign = Math.Sign(offset);

				var vertices = new DoublyLinkedList<GrassfireActiveVertex>();

				for (int i = 0; i < points.PointsCount; i++) {
					IPointF2 currentPoint = points.GetPointF2(i);
					// Consecutive equal points are skipped, so no zero-length segment is built.
					if (!vertices.IsEmpty
					    && currentPoint.Equals(vertices.Last.Point)) {
						continue;
					}

					var currentVertex = new GrassfireActiveVertex(currentPoint, 0f, true);
					vertices.Add(currentVertex);
					// The same LineF2 serves as the previous vertex's outgoing segment and this
					// vertex's incoming segment.
					if (currentVertex.HasPrevious) {
						// segment
						currentVertex.Segment1 = currentVertex.Previous.Segment2 = new LineF2(currentVertex.Previous.Point, currentPoint);
					}
				}

				// After duplicates are skipped, a single remaining vertex has no next one, so
				// fewer than two distinct points give an empty result.
				if (!vertices.First.HasNext) { // remove empty lines
					return new PointF2Array(0);
				}

				// A first point equal to the last marks a closed polyline.
				if (vertices.First.Point.Equals(vertices.Last.Point)) {
					// looped polyline
					if (points.PointsCount == 3) {
						// Three raw points with equal ends, such as A, B, A, trace a line out and
						// back, which gives an empty result.
						return new PointF2Array(0);
					}

					// The closing duplicate is dropped before linking, so each corner appears in
					// the loop once.
					vertices.RemoveLast();

					// establish loop
					vertices.MakeALoop();
					// After linking, the first vertex takes the last vertex's outgoing segment as
					// its incoming one, giving it a full corner instead of an end.
					vertices.First.Segment1 = vertices.First.Previous.Segment2;
				}

				vertices.ForEach(v => {
					v.CalculateVertexBisectorRay(sign, null);
				});

				// Must follow the bisector pass, because pruning reads corner angles and
				// recomputes the neighbours' bisectors.
				RemoveBorderlineAngleCornersAndDuplicatePoints(vertices, sign);

				if (!vertices.First.HasNext) { // remove altogether
					return new PointF2Array(0);
				}

				// Events are keyed by the negated MaxAbsOffset.
				IPriorityQueue<GrassfireBisectorIntersection> queue = new SimplePriorityQueue<float, GrassfireBisectorIntersection>(x => -x.MaxAbsOffset);

				// Using the absolute offset as the bound means only intersections reached within
				// the requested offset are queued.
				CalculateBisectorIntersections(queue, vertices, precision);

				float absOffsetForGlobalSearch = float.MinValue;

				while (!queue.IsEmpty) {
					// In a loop of two vertices, First.Next.Next is First again, so merging stops
					// there.
					if (vertices.First == vertices.First.Next.Next) {
						break;
					}

					GrassfireBisectorIntersection intersection = queue.Pop();

					// Events at a smaller offset than the last merge are skipped.
					if (intersection.MaxAbsOffset < absOffsetForGlobalSearch) {
						continue;
					}

					// A vertex that has already been merged can leave older events in the queue;
					// those events are dropped here.
					if (intersection.Vertex1.IsProcessed
					    || intersection.Vertex2.IsProcessed) {
						continue;
					}
					absOffsetForGlobalSearch = intersection.MaxAbsOffset;

					intersection.Vertex1.MarkAsProcessed();
					intersection.Vertex2.MarkAsProcessed();

					// The merged vertex starts at the intersection, records the offset at which it
					// was created, and takes Vertex1's incoming and Vertex2's outgoing segments.
					var newVertex = new GrassfireActiveVertex(intersection.IntersectionPoint, intersection.MaxAbsOffset, false);
					newVertex.Segment1 = intersection.Vertex1.Segment1;
					newVertex.Segment2 = intersection.Vertex2.Segment2;
					vertices.Replace(newVertex, intersection.Vertex1, intersection.Vertex2);

					// A false result means the new vertex's segment lines have no finite meeting
					// point.
					if (!newVertex.CalculateVertexBisectorRay(sign, intersection)) {
						// line killed
						vertices.Remove(newVertex);
					}

					// Only the new vertex gets a new event; its neighbours' earlier events stay in
					// the queue.
					CalculateClosestBisectorIntersectionForVertex(newVertex, queue, precision);
				}

				return ConstructOffsetLine(vertices, precision, sign, settings.MiterLimit);
			} catch (Exception e) {
				log.WarnFormat(CultureInfo.InvariantCulture, "Error in the algorithm (polyline={0}, offset={1}, miter limit={2}). Reason: {3}",
				               GeometryUtils.PointsToString(points), offset, settings.MiterLimit, e);

				return new PointF2Array(0);
			}
		}

		private static void CalculateBisectorIntersections(IPriorityQueue<GrassfireBisectorIntersection> queue, DoublyLinkedList<GrassfireActiveVertex> vertices, float absOffset) {
			vertices.ForEach(v => CalculateClosestBisectorIntersectionForVertex(v, queue, absOffset));
		}

		/// <summary>
		/// Queues at most one event: the nearer of the intersections with the previous and next
		/// neighbours, and only when its offset is within absOffset; ties go to the next neighbour.
		/// E.g. offsets 3 (previous) and 5 (next) with absOffset 4 queue the previous one, while
		/// absOffset 2 queues neither.
		/// </summary>
		private static void CalculateClosestBisectorIntersectionForVertex(GrassfireActiveVertex v, IPriorityQueue<GrassfireBisectorIntersection> queue, float absOffset) {
			GrassfireBisectorIntersection intersectionForPreviousVertex = CalculateBisectorIntersection(v.Previous, v);
			GrassfireBisectorIntersection intersectionForNextVertex = CalculateBisectorIntersection(v, v.Next);

			if (intersectionForPreviousVertex == null && intersectionForNextVertex == null) {
				return;
			}

			if (intersectionForPreviousVertex != null && intersectionForNextVertex != null) {
				// both are ok, pick the closer one
				if (intersectionForPreviousVertex.MaxAbsOffset < intersectionForNextVertex.MaxAbsOffset) {
					if (intersectionForPreviousVertex.MaxAbsOffset <= absOffset) {
						queue.Add(intersectionForPreviousVertex);
					}
					return;
				}
				if (intersectionForNextVertex.MaxAbsOffset <= absOffset) {
					queue.Add(intersectionForNextVertex);
				}
				return;
			}

			if (intersectionForPreviousVertex != null) {
				if (intersectionForPreviousVertex.MaxAbsOffset <= absOffset) {
					queue.Add(intersectionForPreviousVertex);
				}
			} else if (intersectionForNextVertex.MaxAbsOffset <= absOffset) {
				queue.Add(intersectionForNextVertex);
			}
		}

		/// <summary>
		/// Removes vertices whose corner angle is at most 0 or at least 2 pi, or whose point
		/// repeats the previous one, and recomputes the bisectors of their neighbours. After each
		/// removal the scan restarts from the top, because the list has changed, until a full scan
		/// removes nothing.
		/// </summary>
		private static void RemoveBorderlineAngleCornersAndDuplicatePoints(DoublyLinkedList<GrassfireActiveVertex> vertices, float sign) {
			bool deleted;

			do {
				deleted = false;
				foreach (GrassfireActiveVertex vertex in vertices) {
					// check if the angle is nearly straight line or semicircle
					if (vertex.CornerAngle <= 0f
					    || vertex.CornerAngle >= Math.PI * 2
					    || vertex.HasPrevious
					       && vertex.Point.Equals(vertex.Previous.Point)) {
						// delete vertex
						vertices.Remove(vertex);
						// recalculate deleted vertex neighbors if set
						if (vertex.HasPrevious) {
							vertex.Previous.CalculateVertexBisectorRay(sign, null);
						}
						if (vertex.HasNext) {
							vertex.Next.CalculateVertexBisectorRay(sign, null);
						}
						deleted = true;
						break;
					}
				}
			} while (deleted);
		}

		/// <summary>
		/// Returns null when either vertex is missing, when the two half-angles sum to pi or more,
		/// or when either half-angle has a zero tangent.
		/// </summary>
		private static GrassfireBisectorIntersection CalculateBisectorIntersection(GrassfireActiveVertex vertex1, GrassfireActiveVertex vertex2) {
			if (vertex1 == null
			    || vertex2 == null) {
				return null;
			}

			float cornerHalfAngle1 = vertex1.CornerAngle / 2;
			float cornerHalfAngle2 = vertex2.CornerAngle / 2;

			if (cornerHalfAngle1 + cornerHalfAngle2 >= Math.PI) {
				return null;
			}

			double distanceToCorner1PerOffset = Math.Tan(cornerHalfAngle1);
			double distanceToCorner2PerOffset = Math.Tan(cornerHalfAngle2);

			if (MathExt.IsZero(distanceToCorner1PerOffset)
			    || MathExt.IsZero(distanceToCorner2PerOffset)) {
				return null;
			}

			IPointF2 intersectionPoint = vertex1.BisectorRay.FindIntersectionWithNonparallelRay(vertex2.BisectorRay);

			float precisionOffset;

			// Two original vertices meet at distance / (1/tan a1 + 1/tan a2); e.g. vertices 10
			// apart with right-angle corners have half-angles of pi/4 and tangents of 1, so they
			// meet at offset 10 / (1 + 1) = 5.
			if (vertex1.IsOriginalPoint && vertex2.IsOriginalPoint) {
				// two original points
				precisionOffset = (float) (vertex1.Point.DistanceTo(vertex2.Point) / (1d / distanceToCorner1PerOffset + 1d / distanceToCorner2PerOffset));
			} else {
				// Otherwise the offset is the distance from the intersection to vertex1's incoming
				// segment line, or to its outgoing line when it has no incoming one.
				Ray referenceRay = vertex1.Segment1 != null
					                   ? vertex1.Segment1.ToRay()
					                   : vertex1.Segment2.ToRay();

				precisionOffset = referenceRay.DistanceTo(intersectionPoint);
			}

			return new GrassfireBisectorIntersection(intersectionPoint, vertex1, vertex2, precisionOffset);
		}

		[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
		private IPointF2List ConstructOffsetLine(DoublyLinkedList<GrassfireActiveVertex> vertices, float offset, float sign, float miterLimit) {
			// With the default miter limit of 2 and an offset of 3, corners are cut at 6 along the
			// bisector and points beyond 12 are dropped.
			float miterLimitOffset = offset * miterLimit;
			float abortOffset = miterLimitOffset * 2f;

			var offsetPoints = new PointF2List(0);

			foreach (GrassfireActiveVertex vertex in vertices) {
				// Dividing by sin of the half-angle places the point at perpendicular distance
				// offset from both adjacent segments; e.g. a right angle gives offset times the
				// square root of 2.
				double distanceFromVertexToBisectorPoint = offset / Math.Sin(vertex.CornerAngle / 2f);
				IPointF2 bisectorPoint = vertex.BisectorRay.CalculatePointAt((float) distanceFromVertexToBisectorPoint);

				// A merged vertex is kept only when its corner is at most pi and its point lies
				// within the abort distance.
				if (!vertex.IsOriginalPoint) {
					if (vertex.CornerAngle <= Math.PI
					    && distanceFromVertexToBisectorPoint <= abortOffset) {
						offsetPoints.AddPoint(bisectorPoint);
					}
				} else {
					// An original corner wider than pi whose point lies beyond the miter length is
					// replaced by two points on a line perpendicular to the bisector at the miter
					// length, orthoDist to either side.
					bool requiresMiterCut = vertex.CornerAngle > Math.PI && distanceFromVertexToBisectorPoint > miterLimitOffset;
					// miter cut first and last vertices are always round
					if (!vertex.HasNext || !vertex.HasPrevious) {
						requiresMiterCut = false;
					}

					if (requiresMiterCut) {
						IPointF2 miterCutPoint = vertex.BisectorRay.CalculatePointAt(miterLimitOffset);

						Ray cutOrtho = vertex.BisectorRay.ConstructOrthogonalRay(miterCutPoint, 1f);

						float orthoDist = (float) ((distanceFromVertexToBisectorPoint - miterLimitOffset) * Math.Tan((Math.PI * 2 - vertex.CornerAngle) / 2d));

						IPointF2 cutPoint1 = cutOrtho.CalculatePointAt(orthoDist * sign);
						IPointF2 cutPoint2 = cutOrtho.CalculatePointAt(-orthoDist * sign);

						offsetPoints.AddPoint(cutPoint1);
						offsetPoints.AddPoint(cutPoint2);
					} else if (distanceFromVertexToBisectorPoint <= abortOffset) {
						offsetPoints.AddPoint(bisectorPoint);
					}
				}
			}

			// A closed input gets its first offset point repeated at the end, which closes the
			// result.
			if (vertices.IsLooped
			    && offsetPoints.PointsCount >= 2) {
				offsetPoints.AddPoint(offsetPoints.GetPointF2(0));
			}

			return offsetPoints;
		}
	}
}
