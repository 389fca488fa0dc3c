/*
 * Computes the new bounds while the right edge is dragged. The right side follows the mouse X.
 * Ctrl mirrors the left side about the old center. Shift or a locked aspect ratio recomputes the
 * height around the old vertical center.
 */
using System;
using System.Windows.Forms;
using Valtenor.Geometry;

namespace Karta.MapControlling
{
	public class RightResizeControlArea : HorizontalResizeControlArea
	{
		public RightResizeControlArea(IResizableTouchableMapElement mapElement)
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

			maxX = currentMousePos.X;
			double otherX = finalBounds.MinX;
			if (resizeFromCenter)
			{
				// With MinX 10, MaxX 50 and the mouse at 60, minX = 10 - 60 + 50 = 0, so the
				// center stays at 30.
				minX = (float)(finalBounds.MinX - currentMousePos.X + finalBounds.MaxX);
				otherX = minX.Value;
			}

			if (preserveAspectRatio)
			{
				double ratio = this.ElementAspectRatio;
				// For example, a new width of 60 with ratio 2 gives a height of 30, centered on
				// the old center Y.
				double newElementHeight = Math.Abs((maxX.Value - otherX) / ratio);
				minY = (float)(finalBounds.Center.Y - (newElementHeight / 2));
				maxY = (float)(finalBounds.Center.Y + (newElementHeight / 2));
			}
		}
	}
}
