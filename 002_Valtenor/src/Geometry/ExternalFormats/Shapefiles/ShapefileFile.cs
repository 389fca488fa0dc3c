using System.Collections.Generic;
using Valtenor.Geometry.ExternalFormats.Dbase;

namespace Valtenor.Geometry.ExternalFormats.Shapefiles
{
	/// <summary>
	/// A shapefile in memory: the shapes (.shp) and their attribute table (.dbf); shape i goes with
	/// attribute record i.
	/// </summary>
	public class ShapefileFile
	{
		private readonly List<IShape> shapes = new List<IShape>();

		public DbaseDatabase Attributes { get; set; }

		public IList<IShape> Shapes
		{
			get { return shapes; }
		}

		public int ShapesCount
		{
			get { return shapes.Count; }
		}

		public void AddShape(IShape shape)
		{
			shapes.Add(shape);
		}
	}
}
