/*
 * Computes new view bounds while the bottom edge is dragged: maxY follows the mouse, and a locked
 * aspect ratio widens the element evenly around its old horizontal centre.
 */
using System;
using System.Windows.Forms;
using Valtenor.Geometry;

namespace Karta.MapControlling
{
	public class BottomResizeControlArea : VerticalResizeControlArea
	{
		public BottomResizeControlArea(IResizableTouchableMapElement mapElement)
			: base(mapElement)
		{
		}

		protected override void CalculateResizedElementBounds(out float? minX, out float? minY, out float? maxX, out float? maxY)
		{
			minX = null;
			maxY = null;
			maxX = null;
			minY = null;

			bool keepAspectRatio = ResizableMapElement.PreserveAspectRatio
				|| (MapDisplayController.CurrentKeyModifiers & Keys.Shift) == Keys.Shift;
			bool symmetricResizing = (MapDisplayController.CurrentKeyModifiers & Keys.Control) == Keys.Control;

			var mousePosition = MapDisplayController.LastTouchScreenEventData.TouchPoint;
			Bounds2 bounds = ResizableMapElement.ElementViewBounds;
			maxY = mousePosition.Y;
			double maxYforHeightCalc = bounds.MinY;
			// Control moves the top edge up by as much as the bottom moves down, and the height
			// used for the ratio is then measured from that new top.
			if (symmetricResizing)
			{
				minY = (float) (bounds.MinY - mousePosition.Y + bounds.MaxY);
				maxYforHeightCalc = minY.Value;
			}

			if (keepAspectRatio)
			{
				double aspectRatio = ElementAspectRatio;
				// Example: top 20, maxY 70 and ratio 2 give a width of 100, so minX and maxX sit
				// 50 either side of the centre.
				double horizDeltaSize = Math.Abs((maxY.Value - maxYforHeightCalc)*aspectRatio);
				minX = (float) (bounds.Center.X - horizDeltaSize/2);
				maxX = (float) (bounds.Center.X + horizDeltaSize/2);
			}
		}
	}
}
