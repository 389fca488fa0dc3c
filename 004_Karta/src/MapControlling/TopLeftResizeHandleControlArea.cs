/*
 * Computes the new bounds while the top-left corner is dragged, keeping the bottom-right corner as
 * the anchor. Without an aspect lock, the corner follows the mouse. With Shift or a locked ratio,
 * the axis on which the drag is relatively larger follows the mouse, and the other axis is derived
 * from the ratio. Ctrl then mirrors the bottom-right corner about the old center.
 */
using System;
using System.Windows.Forms;
using Valtenor.Geometry;

namespace Karta.MapControlling
{
	public class TopLeftResizeHandleControlArea : ResizeHandleControlArea
	{
		public TopLeftResizeHandleControlArea(ITouchableMapElement mapElement)
			: base(mapElement, MapDisplayCursorType.DiagonalResizeNWSE)
		{
		}

		protected override void CalculateResizedElementBounds(out float? minX, out float? minY, out float? maxX, out float? maxY)
		{
			minX = minY = maxX = maxY = null;

			bool preserveAspectRatio = this.ResizableMapElement.PreserveAspectRatio ||
				this.MapDisplayController.CurrentKeyModifiers.HasFlag(Keys.Shift);
			bool resizeFromCenter = this.MapDisplayController.CurrentKeyModifiers.HasFlag(Keys.Control);

			MousePosition currentMousePos = this.MapDisplayController.LastTouchScreenEventData.TouchPoint;
			Bounds2 finalBounds = this.ResizableMapElement.ElementViewBounds;

			if (!preserveAspectRatio)
			{
				minX = (float)currentMousePos.X;
				minY = (float)currentMousePos.Y;
			}
			else
			{
				double ratio = this.ElementAspectRatio;
				// With ratio 2, MaxX 100, MaxY 100 and the mouse at (40, 80), 60 / 20 = 3 ≥ 2, so
				// X leads: minX = 40 and minY = 100 - 60 / 2 = 70.
				bool compareOnX = Math.Abs(finalBounds.MaxX - currentMousePos.X) / Math.Abs(finalBounds.MaxY - currentMousePos.Y) >= ratio;
				if (compareOnX)
				{
					minX = (float)currentMousePos.X;
					float diff = (float)(Math.Abs(finalBounds.MaxX - minX.Value) / ratio);
					minY = (float)(finalBounds.MaxY - diff);
				}
				else
				{
					minY = (float)currentMousePos.Y;
					float diff = (float)(Math.Abs(finalBounds.MaxY - minY.Value) * ratio);
					minX = (float)(finalBounds.MaxX - diff);
				}
			}

			if (resizeFromCenter)
			{
				// Each max side is the new min side mirrored about the old center: MaxX + MinX -
				// minX.
				double dd = finalBounds.MaxX + finalBounds.MinX;
				maxX = (float?)(dd - minX);
				dd = finalBounds.MaxY + finalBounds.MinY;
				maxY = (float?)(dd - minY);
			}
		}
	}
}
