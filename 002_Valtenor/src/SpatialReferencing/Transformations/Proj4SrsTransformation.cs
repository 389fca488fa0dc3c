using Valtenor.Geometry;

namespace Valtenor.SpatialReferencing.Transformations
{
	/// <summary>
	/// General transformation between two systems through their Proj4-style definitions: inverse
	/// of the source, datum shift, forward of the destination (see <see cref="Proj4TransformUtils"/>).
	/// </summary>
	public class Proj4SrsTransformation : ISrsTransformation
	{
		private readonly ISpatialReferenceSystem source;
		private readonly ISpatialReferenceSystem dest;

		public Proj4SrsTransformation(ISpatialReferenceSystem source, ISpatialReferenceSystem dest)
		{
			this.source = source;
			this.dest = dest;
		}

		public IPointD2 Transform(IPointD2 sourceCoords)
		{
			return Proj4TransformUtils.Transform(source, dest, sourceCoords);
		}

		public IPointD2List Transform(IPointD2List sourceCoords)
		{
			PointD2Array result = new PointD2Array(sourceCoords.PointsCount);
			sourceCoords.ForEachPoint((i, x, y) => result.SetPoint(i, Proj4TransformUtils.Transform(source, dest, new PointD2(x, y))));
			return result;
		}

		/// <summary>
		/// Like the specific transformations, only the two corners are converted.
		/// </summary>
		public Bounds2 Transform(Bounds2 bounds)
		{
			return new Bounds2(Transform(bounds.MinPoint), Transform(bounds.MaxPoint));
		}
	}
}
