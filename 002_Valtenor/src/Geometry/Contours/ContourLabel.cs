/*
 * Holds one candidate label on a projected contour: the contour, the label length and an index
 * into the contour's sampled positions. It also holds a location, tangent angle, straightness and
 * placement score, which start unset and are filled in by callers. CloneDeep and MovePosition are
 * the only members that change several of these at once.
 */
namespace Valtenor.Geometry.Contours
{
	public class ContourLabel
	{
		private readonly IContourLineProjected contourLine;
		private readonly float labelLength;
		private int linePoint;
		private IPointF2 location;
		private float? angle;
		private float? straightness;
		private double placementValue;

		/// <summary>
		/// Constructor.
		/// </summary>
		public ContourLabel(IContourLineProjected contourLine, float labelLength, int linePoint)
		{
			this.contourLine = contourLine;
			this.labelLength = labelLength;
			this.linePoint = linePoint;
		}

		public int LinePoint
		{
			get { return this.linePoint; }
		}

		public float LabelLength
		{
			get { return this.labelLength; }
		}

		public IPointF2 Location
		{
			get { return this.location; }
			set { this.location = value; }
		}

		public IContourLineProjected ContourLine
		{
			get { return this.contourLine; }
		}

		public float? Angle
		{
			get { return this.angle; }
			set { this.angle = value; }
		}

		public float? Straightness
		{
			get { return this.straightness; }
			set { this.straightness = value; }
		}

		public double PlacementValue
		{
			get { return this.placementValue; }
			set { this.placementValue = value; }
		}

		public ContourLabel CloneDeep()
		{
			// The clone shares the contour but gets a new PointF2 with the same coordinates in
			// place of the location object.
			ContourLabel clone = new ContourLabel(this.contourLine, this.labelLength, this.linePoint);
			
			if (this.location != null)
			{
				clone.location = new PointF2(this.location.X, this.location.Y);
			}

			clone.angle = this.angle;
			clone.straightness = this.straightness;
			clone.placementValue = this.placementValue;

			return clone;
		}

		public void MovePosition(int linePosition)
		{
			// A new index makes the derived location, angle and straightness stale, so they are
			// reset to null; PlacementValue is kept.
			this.linePoint = linePosition;
			this.location = null;
			this.angle = null;
			this.straightness = null;
		}
	}
}
