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
				// End events are keyed on P2.Y, so the line is removed when the sweep reaches its
				// second point.
				return this.line.P2.Y;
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
