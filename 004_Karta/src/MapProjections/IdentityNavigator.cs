/*
 * Navigates a map drawn with an IdentityProjection by handing its projection, observer and
 * viewport to MapNavigatorBase. Its own operation, ZoomToView, sets the zoom and screen position
 * on the observer directly.
 */
using Valtenor.Cartography;
using Valtenor.Geometry;
using Valtenor.MapProjections;

namespace Karta.MapProjections
{
	public class IdentityNavigator : MapNavigatorBase
	{
		public IdentityNavigator(IdentityProjection projection, IMapObserver observer, IMapViewport viewport)
			: base(projection, observer, viewport)
		{
		}

		#region Overrides

		public override void CenterMapOnPoint(IPointD2 mapCenter)
		{
			throw new System.NotImplementedException();
		}

		public override void CenterMapOnPoint(IPointD2 mapCenter, double zoomFactor)
		{
			throw new System.NotImplementedException();
		}

		public override double GetMapScale(double ppi)
		{
			throw new System.NotImplementedException();
		}

		public override void MoveByReferencePoint(IPointD2 referencePoint, Point2<int> viewPoint)
		{
			throw new System.NotImplementedException();
		}

		public override void MoveByScreen(double? screenDx, double? screenDy)
		{
			throw new System.NotImplementedException();
		}

		public override void SetMapScale(double mapScale, double ppi)
		{
			throw new System.NotImplementedException();
		}

		public override void SetZoom(double zoomFactor)
		{
			throw new System.NotImplementedException();
		}

		public override void ZoomBy(double zoomChangeFactor, int viewX, int viewY, bool centerOnViewPoint)
		{
			throw new System.NotImplementedException();
		}

		public override void ZoomToArea(Bounds2 mapArea, float paddingFactor)
		{
			throw new System.NotImplementedException();
		}

		#endregion

		/// <summary>
		/// The three values are staged with SetParameter, with the float coordinates widened to
		/// double, and are then committed by one ApplyChanges call after all of them are set.
		/// </summary>
		public void ZoomToView(double newZoomValue, float viewX, float viewY)
		{
			Observer.SetParameter(ViewportParameterType.Zoom, newZoomValue);
			Observer.SetParameter(ViewportParameterType.ScreenX, (double)viewX);
			Observer.SetParameter(ViewportParameterType.ScreenY, (double)viewY);

			Observer.ApplyChanges();
		}
	}
}
