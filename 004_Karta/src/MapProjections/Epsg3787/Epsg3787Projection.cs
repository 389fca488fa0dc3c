using Valtenor.Cartography;
using Valtenor.Geometry;
using Valtenor.MapProjections;
using Valtenor.SpatialReferencing;

namespace Karta.MapProjections.Epsg3787
{
	/// <summary>
	/// Flat projection in which coordinates and map share SRID 3794, even though the class is named
	/// after 3787.
	/// </summary>
	public sealed class Epsg3787Projection : LinearProjectionBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Epsg3787Projection"/> class.
		/// </summary>
		public Epsg3787Projection(ISrsTransformationService srsTransformationService)
			: base(3794, 3794, srsTransformationService)
		{
			// The limits are set before the view recalculation, which may depend on
			// ProjectionBounds.
			SetProjectionLimits();
			RecalculateViewParameters();
		}

		/// <summary>
		/// Creates the copy of this projection object to be used on a different viewport.
		/// </summary>
		public override IMapProjectionSystem CreateCopy(IMapViewport forViewport)
		{
			var proj = new Epsg3787Projection(SrsTransformationService);
			proj.AssignToViewport(forViewport);
			proj.SetProjectionParameters(Observer);

			return proj;
		}

		/// <summary>
		/// Creates the map observer that is used for navigating the map in this map projection.
		/// </summary>
		public override IMapNavigator CreateNavigator()
		{
			return new LinearNavigator(this, Observer, Viewport);
		}

		#region Projection Metrics

		public override double ScaleConstant { get { return 100000.0; } }

		public override bool IsYAxisFlipped { get { return true; } }

		protected override void SetProjectionLimits()
		{
			// same limits used with Proj4js,
			// except they are using local hack for transformation, and
			// here I don't, so the limits will be slightly different.
			ProjectionBounds = new Bounds2(0, 0, 1000000.0, 1000000.0);
		}

		#endregion
	}
}
