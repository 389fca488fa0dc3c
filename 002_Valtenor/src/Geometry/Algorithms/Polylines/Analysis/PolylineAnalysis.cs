using System;

namespace Valtenor.Geometry.Algorithms.Polylines.Analysis {
	/// <summary>
	/// Measures the segments of a polyline (lengths and directions) once, so that positions
	/// along it can be found cheaply. Angles are directions in degrees in [0, 360), measured from
	/// the X axis towards the Y axis (clockwise on a Y-down view).
	/// </summary>
	public class PolylineAnalysis : IPolylineAnalysis {
		private IPointF2List points;
		private bool isClosed;
		private float polylineLength;
		private int segmentsCount;
		private float[] segmentAngles;
		private float[] segmentLengths;

		public IPointF2List Points {
			get { return points; }
		}

		public bool IsClosed {
			get { return isClosed; }
		}

		public float PolylineLength {
			get { return polylineLength; }
		}

		public int SegmentsCount {
			get { return segmentsCount; }
		}

		public float[] SegmentAngles {
			get { return segmentAngles; }
		}

		public float[] SegmentLengths {
			get { return segmentLengths; }
		}

		public void AnalyzePolyline(IPointF2List points) {
			if (points == null)
				throw new ArgumentNullException("points");

			this.points = points;
			int pointsCount = points.PointsCount;
			segmentsCount = Math.Max(0, pointsCount - 1);
			segmentAngles = new float[segmentsCount];
			segmentLengths = new float[segmentsCount];
			polylineLength = 0;
			isClosed = pointsCount > 1 && points.IsClosed;

			for (int i = 0; i < segmentsCount; i++) {
				float x1, y1, x2, y2;
				points.GetPoint(i, out x1, out y1);
				points.GetPoint(i + 1, out x2, out y2);
				double dx = x2 - x1;
				double dy = y2 - y1;
				float length = (float)Math.Sqrt(dx * dx + dy * dy);
				segmentLengths[i] = length;
				segmentAngles[i] = (float)GeometryUtils.NormalizeAngle(GeometryUtils.Rad2Deg(Math.Atan2(dy, dx)), 360);
				polylineLength += length;
			}
		}

		public IPolylineWalker CreateWalker() {
			return new PolylineWalker(this);
		}

		/// <summary>
		/// The direction of the segment at the distance from the start; positions outside the
		/// polyline give the direction of the first or the last segment.
		/// </summary>
		public float GetAngleForPosition(float position) {
			if (segmentsCount == 0)
				throw new InvalidOperationException("The polyline has no segments.");

			float offset = 0;
			for (int i = 0; i < segmentsCount; i++) {
				offset += segmentLengths[i];
				if (position <= offset)
					return segmentAngles[i];
			}

			return segmentAngles[segmentsCount - 1];
		}

		public float GetSegmentLength(int segment) {
			return segmentLengths[segment];
		}

		/// <summary>
		/// Calls the action with the point halfway along the polyline and the direction there;
		/// nothing is called for a polyline of zero length.
		/// </summary>
		public void OnCenterPoint(Action<float, float, float> pointAction) {
			if (polylineLength <= 0)
				return;

			IPolylineWalker walker = CreateWalker();
			walker.MoveTo(polylineLength / 2);
			PointF2 point = walker.CurrentPoint;
			pointAction(point.X, point.Y, walker.CurrentAngle);
		}

		/// <summary>
		/// Calls the action at startOffset and then every skipValue units up to the end of the
		/// polyline, with the point and the direction there.
		/// </summary>
		public void OnPoints(float startOffset, float skipValue, Action<float, float, float> pointAction) {
			if (skipValue <= 0)
				throw new ArgumentOutOfRangeException("skipValue");
			if (polylineLength <= 0)
				return;

			IPolylineWalker walker = CreateWalker();
			for (float offset = Math.Max(0, startOffset); offset <= polylineLength; offset += skipValue) {
				walker.MoveTo(offset);
				PointF2 point = walker.CurrentPoint;
				pointAction(point.X, point.Y, walker.CurrentAngle);
			}
		}
	}
}
