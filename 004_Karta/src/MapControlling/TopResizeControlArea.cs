/*
 * Computes the new bounds while the top edge is dragged. The top side follows the mouse Y. Ctrl
 * mirrors the bottom side about the old center. Shift or a locked aspect ratio recomputes the
 * width around the old horizontal center.
 */
using System;
using System.Windows.Forms;
using Valtenor.Geometry;

namespace Karta.MapControlling
{
	public class TopResizeControlArea : VerticalResizeControlArea
	{
		public TopResizeControlArea(IResizableTouchableMapElement mapElement)
			: base(mapElement)
		{
		}

		protected override void CalculateResizedElementBounds(out float? minX, out float? minY, out float? maxX, out float? maxY)
		{
			// A null side keeps its current value when the base class applies the result.
			minX = minY = maxX = maxY = null;

			bool preserveAspectRatio = this.ResizableMapElement.PreserveAspectRatio ||
				this.MapDisplayController.CurrentKeyModifiers.HasFlag(Keys.Shift);
			bool resizeFromCenter = this.MapDisplayController.CurrentKeyModifiers.HasFlag(Keys.Control);

			MousePosition currentMousePos = this.MapDisplayController.LastTouchScreenEventData.TouchPoint;
			Bounds2 finalBounds = this.ResizableMapElement.ElementViewBounds;

			minY = currentMousePos.Y;
			double otherY = finalBounds.MaxY;
			if (resizeFromCenter)
			{
				// With MinY 10, MaxY 50 and the mouse at Y 0, maxY = 50 + 10 - 0 = 60, so the
				// center stays at 30.
				maxY = (float)(finalBounds.MaxY + finalBounds.MinY - currentMousePos.Y);
				otherY = maxY.Value;
			}

			if (preserveAspectRatio)
			{
				double ratio = this.ElementAspectRatio;
				// The height is multiplied by the width-over-height ratio, so a height of 30 with
				// ratio 2 gives a width of 60.
				double newElementWidth = Math.Abs((otherY - minY.Value) * ratio);
				minX = (float)(finalBounds.Center.X - (newElementWidth / 2));
				maxX = (float)(finalBounds.Center.X + (newElementWidth / 2));
			}
		}
	}
}
