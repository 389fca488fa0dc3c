/*
 * Computes the new bounds while the top-right corner is dragged, keeping the bottom-left corner as
 * the anchor. Without an aspect lock, the right side and the top follow the mouse. With Shift or a
 * locked ratio, the axis on which the drag is relatively larger follows the mouse, and the other
 * is derived from the ratio. Ctrl moves the opposite sides outward by the same amount.
 */
using System;
using System.Windows.Forms;
using Valtenor.Geometry;

namespace Karta.MapControlling
{
	public class TopRightResizeHandleControlArea : ResizeHandleControlArea
	{
		public TopRightResizeHandleControlArea(ITouchableMapElement mapElement)
			: base(mapElement, MapDisplayCursorType.DiagonalResizeNESW)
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
				maxX = (float)currentMousePos.X;
				minY = (float)currentMousePos.Y;
			}
			else
			{
				double ratio = this.ElementAspectRatio;
				// With ratio 2, MinX 0, MaxY 100 and the mouse at (60, 80), 60 / 20 = 3 ≥ 2, so X
				// leads: maxX = 60 and minY = 100 - 60 / 2 = 70.
				bool compareOnX = Math.Abs(finalBounds.MinX - currentMousePos.X) / Math.Abs(finalBounds.MaxY - currentMousePos.Y) >= ratio;
				if (compareOnX)
				{
					maxX = (float)currentMousePos.X;
					float diff = (float)(Math.Abs(finalBounds.MinX - maxX.Value) / ratio);
					minY = (float)(finalBounds.MaxY - diff);
				}
				else
				{
					minY = (float)currentMousePos.Y;
					float diff = (float)(Math.Abs(finalBounds.MaxY - minY.Value) * ratio);
					maxX = (float)(finalBounds.MinX + diff);
				}
			}

			if (resizeFromCenter)
			{
				double dd = finalBounds.MinX;
				// The left side moves out by as much as the right side moved: MinX 0, MaxX 40 and
				// maxX 60 give minX = -20. This keeps the old center.
				minX = (float?)(dd - (maxX - finalBounds.MaxX));
				dd = finalBounds.MaxY + finalBounds.MinY;
				maxY = (float?)(dd - minY);
			}
		}
	}
}
