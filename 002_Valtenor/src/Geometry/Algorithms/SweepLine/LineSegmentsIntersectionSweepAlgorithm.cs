/*
 * Finds segment intersections with a sweep. Each segment yields a start event and an end event,
 * and SweepLineProcessor runs these events against this object, which they use to add or remove
 * current segments and to record intersections. Run resets both lists, so results reflect only the
 * latest run.
 */
using System.Collections.Generic;

namespace Valtenor.Geometry.Algorithms.SweepLine {
	public class LineSegmentsIntersectionSweepAlgorithm {
		private List<IPointF2> intersections;
		private List<ILineF2> currentLines;

		public IEnumerable<ILineF2> CurrentLines {
			get { return currentLines; }
		}

		public IList<IPointF2> Intersections {
			get { return intersections; }
		}

		public void Run(IList<ILineF2> segments) {
			intersections = new List<IPointF2>();
			currentLines = new List<ILineF2>();

			var points = new List<ISweepLineEventPoint<LineSegmentsIntersectionSweepAlgorithm>>();

			foreach (ILineF2 segment in segments) {
				points.Add(new LineStartSweepPoint(segment));
				points.Add(new LineEndSweepPoint(segment));
			}

			var algorithm = new SweepLineProcessor<LineSegmentsIntersectionSweepAlgorithm>();
			algorithm.Run(points, this);
		}
	
		public void AddLine(ILineF2 line) {
			currentLines.Add(line);
		}

		public void AddIntersection(IPointF2 intersection) {
			intersections.Add(intersection);
		}

		public void RemoveLine(ILineF2 line) {
			// List.Remove drops only the first matching entry.
			currentLines.Remove(line);
		}
	}
}
