/*
 * Computes the new bounds while the left edge is dragged. The left side follows the mouse X. Ctrl
 * mirrors the right side about the old center. Shift or a locked aspect ratio recomputes the
 * height around the old vertical center.
 */
using System;
using System.Windows.Forms;
using Valtenor.Geometry;

namespace Karta.MapControlling
{
	public class LeftResizeControlArea : HorizontalResizeControlArea
	{
		public LeftResizeControlArea(IResizableTouchableMapElement mapElement)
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

			minX = currentMousePos.X;
			double otherX = finalBounds.MaxX;
			if (resizeFromCenter)
			{
				// With MinX 10, MaxX 50 and the mouse at 20, maxX = 50 + 10 - 20 = 40, so the
				// center stays at 30.
				maxX = (float)(finalBounds.MaxX + finalBounds.MinX - currentMousePos.X);
				otherX = maxX.Value;
			}

			if (preserveAspectRatio)
			{
				double ratio = this.ElementAspectRatio;
				// The new width comes from the moving side and the opposite side, mirrored or not.
				// The height is that width divided by the ratio.
				double newElementHeight = Math.Abs((otherX - minX.Value) / ratio);
				minY = (float)(finalBounds.Center.Y - (newElementHeight / 2));
				maxY = (float)(finalBounds.Center.Y + (newElementHeight / 2));
			}
		}
	}
}
