/*
 * Tuning values for offsetting: the point count above which grassfire offsetting returns an empty
 * result (default 500000), the miter limit (default 2), and a simplification tolerance (default
 * 1).
 */
namespace Valtenor.Geometry.Algorithms.Polylines.Offsetting {
	public class PolylineOffsettingSettings {
		private int maxSupportedPolylinePointsCount = 500000;
		private float miterLimit = 2f;
		private float simplificationTolerance = 1f;

		public int MaxSupportedPolylinePointsCount {
			get { return maxSupportedPolylinePointsCount; }
			set { maxSupportedPolylinePointsCount = value; }
		}

		public float MiterLimit {
			get { return miterLimit; }
			set { miterLimit = value; }
		}

		public float SimplificationTolerance {
			get { return simplificationTolerance; }
			set { simplificationTolerance = value; }
		}
	}
}
