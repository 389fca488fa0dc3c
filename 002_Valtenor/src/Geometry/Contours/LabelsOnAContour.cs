using System.Collections.Generic;

namespace Valtenor.Geometry.Contours
{
    /// <summary>
    /// The labels chosen on one contour line and the points that were checked for them, collected
    /// by one labelling task and then added to <see cref="ContoursLabels"/> in one go.
    /// </summary>
    public class LabelsOnAContour
    {
        private readonly List<ContourLabel> labels = new List<ContourLabel>();
        private readonly List<IPointF2> checkedPoints = new List<IPointF2>();

        public IEnumerable<ContourLabel> Labels
        {
            get { return this.labels; }
        }

        public IEnumerable<IPointF2> CheckedPoints
        {
            get { return this.checkedPoints; }
        }

        public int LabelsCount
        {
            get { return this.labels.Count; }
        }

        public void AddLabel(ContourLabel label)
        {
            this.labels.Add(label);
        }

        public void AddCheckedPoint(IPointF2 point)
        {
            this.checkedPoints.Add(point);
        }
    }
}
