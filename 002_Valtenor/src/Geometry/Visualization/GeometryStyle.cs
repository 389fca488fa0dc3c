namespace Valtenor.Geometry.Visualization
{
	/// <summary>
	/// How the elements of a geometry space layer are drawn. Color is a color text (a name such
	/// as "black" or "#rrggbb") and LineStyle a dash style name such as "Solid" or "Dash".
	/// </summary>
	public class GeometryStyle
	{
		public GeometryStyle()
		{
			Color = "black";
			LineStyle = "Solid";
			Width = 1;
			FontSize = 10;
		}

		public string Color { get; set; }
		public string LineStyle { get; set; }
		public float Width { get; set; }
		public float FontSize { get; set; }
	}
}
