namespace Valtenor.SpatialReferencing.Transformations
{
	/// <summary>
	/// A reference ellipsoid given by its two semi-axes in metres.
	/// </summary>
	public interface IEllipsoid
	{
		double SemimajorRadius { get; }
		double SemiminorRadius { get; }
	}
}
