namespace Valtenor.Geometry.Algorithms.SweepLine
{
	public class LineEndSweepPoint : ISweepLineEventPoint<LineSegmentsIntersectionSweepAlgorithm>
	{
		private readonly ILineF2 line;

		public LineEndSweepPoint(ILineF2 line)
		{
			this.line = line;
		}

		public float SweepLineValue
		{
			get
			{
				// End events are keyed on the larger Y, so the line is removed when the sweep
				// reaches its last point.
				return System.Math.Max(this.line.P1.Y, this.line.P2.Y);
			}
		}


		public float ClassValue
		{
			// At an equal sweep value, events with a lower class value are processed before this
			// one.
			get { return 1; }
		}


		public void Process(LineSegmentsIntersectionSweepAlgorithm status)
		{
			status.RemoveLine(this.line);
		}
	}
}
