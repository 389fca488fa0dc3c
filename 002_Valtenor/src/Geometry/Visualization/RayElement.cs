namespace Valtenor.Geometry.Visualization
{
	/// <summary>
	/// A ray of a geometry space, drawn from its start for the given length.
	/// </summary>
	public class RayElement : GeometryElementBase
	{
		private readonly Ray ray;
		private readonly double length;

		public RayElement(Ray ray, double length)
		{
			this.ray = ray;
			this.length = length;
		}

		public Ray Ray
		{
			get { return ray; }
		}

		public double Length
		{
			get { return length; }
		}
	}
}
