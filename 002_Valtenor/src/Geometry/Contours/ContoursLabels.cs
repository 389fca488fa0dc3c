/*
 * Gathers labels and checked points from each contour's results into shared lists. Before adding
 * them, any label without a location is given the contour's sample point at its index.
 */
using System.Collections.Generic;

namespace Valtenor.Geometry.Contours
{
	public class ContoursLabels
	{
		private readonly List<ContourLabel> labels = new List<ContourLabel>();
		private readonly List<IPointF2> checkedPoints = new List<IPointF2>();

		public IList<ContourLabel> Labels
		{
			get { return this.labels; }
		}

		public IList<IPointF2> CheckedPoints
		{
			get { return this.checkedPoints; }
		}

		public void AddLabels(LabelsOnAContour labelsOnAContour)
		{
			foreach (ContourLabel newLabel in labelsOnAContour.Labels)
			{
				if (newLabel.Location == null)
				{
					newLabel.Location = newLabel.ContourLine.GetPointAt(newLabel.LinePoint);
				}
			}

			// One lock on the labels list guards both lists; the getters hand the lists out
			// without it.
			lock (this.labels)
			{
				this.labels.AddRange(labelsOnAContour.Labels);
				this.checkedPoints.AddRange(labelsOnAContour.CheckedPoints);
			}
		}
	}
}
