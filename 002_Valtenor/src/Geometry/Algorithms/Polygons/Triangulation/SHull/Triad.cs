namespace Valtenor.Geometry.Algorithms.Polygons.Triangulation.SHull
{
	/// <summary>
	/// A triangle of an S-hull Delaunay triangulation, given by the indices of its three vertices
	/// in the triangulated point list.
	/// </summary>
	public class Triad
	{
		private readonly int a;
		private readonly int b;
		private readonly int c;

		public Triad(int a, int b, int c)
		{
			this.a = a;
			this.b = b;
			this.c = c;
		}

		public int A
		{
			get { return a; }
		}

		public int B
		{
			get { return b; }
		}

		public int C
		{
			get { return c; }
		}
	}
}
