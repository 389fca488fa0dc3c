/*
 * Computes new view bounds while the bottom-left corner handle is dragged: the mouse gives minX
 * and maxY, and Shift or PreserveAspectRatio keeps the element's width-to-height ratio. Control
 * mirrors the change onto the opposite edges, and outputs left null are not computed by this
 * handle.
 */
using System;
using System.Windows.Forms;
using Valtenor.Geometry;

namespace Karta.MapControlling
{
	public class BottomLeftResizeHandleControlArea : ResizeHandleControlArea
	{
		public BottomLeftResizeHandleControlArea(ITouchableMapElement mapElement)
			: base(mapElement, MapDisplayCursorType.DiagonalResizeNESW)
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
			if (!keepAspectRatio)
			{
				minX = mousePosition.X;
				maxY = mousePosition.Y;
			}
			else
			{
				double aspectRatio = ElementAspectRatio;
				// The width-to-height ratio implied by the mouse picks the leading axis. Example:
				// bounds 10,20 to 110,70 with ratio 2 and the mouse at (0,90) give 110/70 ≈ 1.57,
				// so height leads: maxY is 90, the width is 70*2 = 140, and minX = 110 - 140 =
				// -30.
				if (Math.Abs((bounds.MaxX - mousePosition.X)/(bounds.MinY - mousePosition.Y)) >= aspectRatio)
				{
					minX = mousePosition.X;
					float vertDeltaSize = (float) (Math.Abs(bounds.MaxX - minX.Value)/aspectRatio);
					maxY = (float) (bounds.MinY + vertDeltaSize);
				}
				else
				{
					maxY = mousePosition.Y;
					float horizDeltaSize = (float) (Math.Abs(bounds.MinY - maxY.Value)*aspectRatio);
					minX = (float) (bounds.MaxX - horizDeltaSize);
				}
			}

			// The opposite edges move by the same amount in the other direction, about the old
			// centre.
			if (symmetricResizing)
			{
				double dx = bounds.MaxX + bounds.MinX;
				maxX = (float) (dx - minX.Value);
				minY = (float) (bounds.MinY - (maxY.Value - bounds.MaxY));
			}
		}
	}
}
