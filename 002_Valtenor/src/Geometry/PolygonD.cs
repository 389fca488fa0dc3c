/*
 * A polygon stored as one ordered list of double-precision vertices, filled by appending one
 * vertex at a time.
 */
using System.Collections.Generic;

namespace Valtenor.Geometry
{
	public class PolygonD : IPolygonD
	{
		private readonly PointD2List vertices = new PointD2List(0);

		public PolygonD()
		{
		}

		public PolygonD(IEnumerable<IPointD2> vertices)
		{
			foreach (IPointD2 point2 in vertices)
			{
				this.vertices.AddPoint(point2);
			}
		}

		#region IPolygonD Members

		public int VerticesCount
		{
			get { return vertices.PointsCount; }
		}

		public IPointD2List Vertices
		{
			// Exposes the stored list object itself rather than a new list.
			get { return vertices; }
		}

		#endregion

		public void AddVertex(IPointD2 vertex)
		{
			vertices.AddPoint(vertex);
		}
	}
}
