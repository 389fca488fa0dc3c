/*
 * Holds a polyline together with an offset copy that has one point per polyline point, plus
 * per-edge data used to clean up that copy: the input's corner angles, and flags for offset edges
 * that run against their source edge. InitializeOffsetPoints must run before points are added.
 * FindInvalidEdges must run before cropping or edge removal, since those methods edit the flags
 * and the offset points together. Edge i joins offset points i and i + 1.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Valtenor.Geometry.Algorithms.Polylines.Offsetting {
	public class OffsetLine {
		private List<IPointF2> offsetPoints;
		private readonly IList<IPointF2> polylinePoints;
		private readonly float offset;
		private readonly List<float> cornerAngles;
		private List<bool> invalidEdges;
		/// <summary>
		/// Set to true for each added point and to false for a point replaced during cropping.
		/// </summary>
		private List<bool> originalOffsetPoints;

		public OffsetLine(IList<IPointF2> polylinePoints, float offset) {
			this.polylinePoints = polylinePoints;
			this.offset = offset;
			// A capacity of Count - 2 matches one corner per interior point; with fewer than two
			// points the List constructor throws.
			cornerAngles = new List<float>(polylinePoints.Count - 2);
		}

		public IList<IPointF2> OffsetPoints {
			get { return offsetPoints; }
		}

		public int OffsetEdgesCount {
			get { return offsetPoints.Count - 1; }
		}

		public int PolylineEdgesCount {
			get { return polylinePoints.Count - 1; }
		}

		public IList<IPointF2> PolylinePoints {
			get { return polylinePoints; }
		}

		public int PolylinePointsCount {
			get { return polylinePoints.Count; }
		}

		public IList<float> CornerAngles {
			get { return cornerAngles; }
		}

		public IList<bool> InvalidEdges {
			get { return invalidEdges; }
		}

		public float Offset {
			get { return offset; }
		}

		public void InitializeOffsetPoints() {
			offsetPoints = new List<IPointF2>(polylinePoints.Count);
			originalOffsetPoints = new List<bool>(polylinePoints.Count);
		}

		public void AddOffsetPoint(IPointF2 point) {
			offsetPoints.Add(point);
			originalOffsetPoints.Add(true);
		}

		/// <summary>
		/// Compares the sign of each axis step of polyline edge i with that of offset edge i. An
		/// edge is flagged when both signs on an axis are nonzero and differ; e.g. a source edge
		/// going right whose offset goes left. Offset points are read up to the polyline's last
		/// index.
		/// </summary>
		public void FindInvalidEdges() {
			invalidEdges = new List<bool>(polylinePoints.Count - 1);
			for (int i = 0; i < polylinePoints.Count - 1; i++) {
				bool invalidEdge = false;

				float polylineSignX = Math.Sign(polylinePoints[i + 1].X - polylinePoints[i].X);
				float polylineSignY = Math.Sign(polylinePoints[i + 1].Y - polylinePoints[i].Y);

				float offsetSignX = Math.Sign(offsetPoints[i + 1].X - offsetPoints[i].X);
				float offsetSignY = Math.Sign(offsetPoints[i + 1].Y - offsetPoints[i].Y);

				if (MathExt.IsNotZero(polylineSignX)
				    && MathExt.IsNotZero(offsetSignX)
				    && !MathExt.AlmostEquals(polylineSignX, offsetSignX)) {
					invalidEdge = true;
				} else if (MathExt.IsNotZero(polylineSignY)
				           && MathExt.IsNotZero(offsetSignY)
				           && !MathExt.AlmostEquals(polylineSignY, offsetSignY)) {
					invalidEdge = true;
				}
				invalidEdges.Add(invalidEdge);
			}
		}

		[SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow", MessageId = "pointToReplace+1")]
		public int CropOffsetLineWithReplacementPoint(int pointToReplace, int lastPointToRemove, IPointF2 replacementPoint) {
			originalOffsetPoints[pointToReplace] = false;
			offsetPoints[pointToReplace] = replacementPoint;
			int pointsRemoved = 0;
			for (int pointToRemove = pointToReplace + 1; pointToRemove <= lastPointToRemove; pointToRemove++) {
				// The index stays at pointToReplace + 1 because each removal shifts the next point
				// into that slot.
				offsetPoints.RemoveAt(pointToReplace + 1);
				invalidEdges.RemoveAt(pointToReplace);
				pointsRemoved++;
			}
			return pointsRemoved;
		}

		/// <summary>
		/// Drops the first edge points and flags; the point that was at index edge becomes the
		/// first.
		/// </summary>
		public int RemoveOffsetEdgesUpTo(int edge) {
			invalidEdges.RemoveRange(0, edge);
			offsetPoints.RemoveRange(0, edge);
			return edge;
		}

		public int RemoveOffsetEdgesFrom(int edge) {
			// E.g. with 6 points (5 edges) and edge 2, three edges and three points are removed,
			// leaving points 0 to 2 and edges 0 and 1.
			int edgesToDelete = OffsetEdgesCount - edge;
			invalidEdges.RemoveRange(edge, edgesToDelete);
			offsetPoints.RemoveRange(edge, edgesToDelete);
			return edgesToDelete;
		}

		public void CalculateCornerAngles(float sign) {
			for (int i = 0; i < PolylinePointsCount - 2; i++) {
				cornerAngles.Add(CalculateCornerAngle(polylinePoints, i, sign));
			}
		}

		[SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow", MessageId = "firstSegmentIndex+1")]
		[SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow", MessageId = "firstSegmentIndex+2")]
		public static float CalculateCornerAngle(IList<IPointF2> points, int firstSegmentIndex, float sign) {
			double x1 = points[firstSegmentIndex + 1].X - points[firstSegmentIndex].X;
			double y1 = points[firstSegmentIndex + 1].Y - points[firstSegmentIndex].Y;

			double x2 = points[firstSegmentIndex + 2].X - points[firstSegmentIndex + 1].X;
			double y2 = points[firstSegmentIndex + 2].Y - points[firstSegmentIndex + 1].Y;

			double atanSub = Math.Atan2(y1, x1);
			double angle = Math.Atan2(y2, x2) - atanSub;

			// from http://en.wikipedia.org/wiki/Polyline#Parallels_to_a_polyline
			if (sign >= 0) {
				angle = Math.PI - angle;
			} else {
				angle = Math.PI + angle;
			}
			angle = GeometryUtils.NormalizeAngle(angle, Math.PI * 2);

			return (float) angle;
		}

		[SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow", MessageId = "segmentIndex+1")]
		public double CalculatePolylineSegmentLength(int segmentIndex) {
			return polylinePoints[segmentIndex].DistanceTo(polylinePoints[segmentIndex + 1]);
		}

		[SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow", MessageId = "edge+1")]
		public Ray ConstructOffsetEdgeRay(int edge) {
			return Ray.FromPoints(offsetPoints[edge], offsetPoints[edge + 1]);
		}
	}
}
