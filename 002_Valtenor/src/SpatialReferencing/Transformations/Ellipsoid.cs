namespace Valtenor.SpatialReferencing.Transformations
{
	/// <summary>
	/// An ellipsoid with a code (as used in Proj4 "+ellps=" values), a name and its semi-axes.
	/// </summary>
	public class Ellipsoid : IEllipsoid
	{
		private readonly string code;
		private readonly string name;
		private readonly double semimajorRadius;
		private readonly double semiminorRadius;

		public Ellipsoid(string code, string name, double semimajorRadius, double semiminorRadius)
		{
			this.code = code;
			this.name = name;
			this.semimajorRadius = semimajorRadius;
			this.semiminorRadius = semiminorRadius;
		}

		/// <summary>
		/// Creates the ellipsoid from its semi-major axis and the inverse flattening 1/f, with
		/// b = a * (1 - f).
		/// </summary>
		public static Ellipsoid FromInverseFlattening(string code, string name, double semimajorRadius, double inverseFlattening)
		{
			return new Ellipsoid(code, name, semimajorRadius, semimajorRadius * (1.0 - 1.0 / inverseFlattening));
		}

		public string Code
		{
			get { return code; }
		}

		public string Name
		{
			get { return name; }
		}

		public double SemimajorRadius
		{
			get { return semimajorRadius; }
		}

		public double SemiminorRadius
		{
			get { return semiminorRadius; }
		}
	}
}
