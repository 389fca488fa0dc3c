namespace Valtenor.Geometry.Algorithms.SweepLine {
	/// <summary>
	/// Start event of a segment; its sweep position is the smaller Y of its points and its class value is zero.
	/// </summary>
	public class LineStartSweepPoint : ISweepLineEventPoint<LineSegmentsIntersectionSweepAlgorithm> {
		private readonly ILineF2 line;

		public LineStartSweepPoint(ILineF2 line) {
			this.line = line;
		}

		public float SweepLineValue {
			get { return System.Math.Min(line.P1.Y, line.P2.Y); }
		}

		public float ClassValue {
			get { return 0f; }
		}

		/// <summary>
		/// The segment is tested against the active lines before it is added, so it is never
		/// intersected with itself.
		/// </summary>
		public void Process(LineSegmentsIntersectionSweepAlgorithm status) {
			foreach (ILineF2 scaleLine in status.CurrentLines) {
				IPointF2 intersection = line.IntersectWith(scaleLine);
				if (intersection != null) {
					status.AddIntersection(intersection);
				}
			}

			status.AddLine(line);
		}
	}
}
