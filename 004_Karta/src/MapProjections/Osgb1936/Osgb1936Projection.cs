using Valtenor.Cartography;
using Valtenor.Geometry;
using Valtenor.MapProjections;
using Valtenor.SpatialReferencing;

namespace Karta.MapProjections.Osgb1936
{
	/// <summary>
	/// Flat projection where map coordinates are already grid metres, so the coordinate and map
	/// SRIDs are both 27700.
	/// </summary>
	public sealed class Osgb1936Projection : LinearProjectionBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Osgb1936Projection"/> class.
		/// </summary>
		public Osgb1936Projection(ISrsTransformationService srsTransformationService)
			: base(27700, 27700, srsTransformationService)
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
			var proj = new Osgb1936Projection(SrsTransformationService);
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

		/// <summary>
		/// Bounds are in grid metres (minX, minY, maxX, maxY).
		/// </summary>
		protected override void SetProjectionLimits()
		{
			// same limits used with Proj4js
			ProjectionBounds = new Bounds2(1393.0196, 13494.9764, 671196.3657, 1230275.0454);
		}

		#endregion
	}
}
