namespace Valtenor.Geometry.Visualization
{
	/// <summary>
	/// A text label of a geometry space at a location.
	/// </summary>
	public class LabelElement : GeometryElementBase
	{
		private readonly string label;
		private readonly IPointF2 location;

		public LabelElement(string label, IPointF2 location)
		{
			this.label = label;
			this.location = location;
		}

		public string Label
		{
			get { return label; }
		}

		public IPointF2 Location
		{
			get { return location; }
		}
	}
}
