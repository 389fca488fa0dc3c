/*
 * Computes new view bounds while the bottom-right corner handle is dragged, with MinX and MinY as
 * the fixed corner. Shift or PreserveAspectRatio keeps the width-to-height ratio, and Control
 * mirrors the drag onto the left and top edges.
 */
using System;
using System.Windows.Forms;
using Valtenor.Geometry;

namespace Karta.MapControlling
{
	public class BottomRightResizeHandleControlArea : ResizeHandleControlArea
	{
		public BottomRightResizeHandleControlArea(ITouchableMapElement mapElement)
			: base(mapElement, MapDisplayCursorType.DiagonalResizeNWSE)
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

			MousePosition mousePosition = MapDisplayController.LastTouchScreenEventData.TouchPoint;
			Bounds2 bounds = ResizableMapElement.ElementViewBounds;
			if (!keepAspectRatio)
			{
				maxX = mousePosition.X;
				maxY = mousePosition.Y;
			}
			else
			{
				double aspectRatio = ElementAspectRatio;
				// The width over height measured from the fixed corner decides which axis leads.
				// Example: MinX 10, MinY 20, ratio 2 and the mouse at (150,60) give 140/40 = 3.5 ≥
				// 2, so maxX is 150 and the height is 140/2 = 70, giving maxY 90.
				if (Math.Abs((bounds.MinX - mousePosition.X)/(bounds.MinY - mousePosition.Y)) >= aspectRatio)
				{
					maxX = mousePosition.X;
					float vertDeltaSize = (float) (Math.Abs(bounds.MinX - maxX.Value)/aspectRatio);
					maxY = (float) (bounds.MinY + vertDeltaSize);
				}
				else
				{
					maxY = mousePosition.Y;
					float horizDeltaSize = (float) (Math.Abs(bounds.MinY - maxY.Value)*aspectRatio);
					maxX = (float) (bounds.MinX + horizDeltaSize);
				}
			}

			// Continuing that example with an old MaxX of 110, mirroring sets minX = 10 - (150 -
			// 110) = -30, so the element grows equally on both sides.
			if (symmetricResizing)
			{
				minX = (float) (bounds.MinX - (maxX.Value - bounds.MaxX));
				minY = (float) (bounds.MinY - (maxY.Value - bounds.MaxY));
			}
		}
	}
}
