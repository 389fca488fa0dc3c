/*
 * Edge control area laid out as a vertical strip 2×padding wide, centered on x and spanning minY
 * to maxY.
 */
using Valtenor.Geometry;

namespace Karta.MapControlling
{
	public abstract class HorizontalResizeControlArea : ResizeEdgeControlAreaBase
	{
		public void SetPosition(int minY, int maxY, int x, int padding)
		{
			base.SetPosition(x - padding, minY, x + padding, maxY);
		}

		protected HorizontalResizeControlArea(IResizableTouchableMapElement mapElement)
			: base(mapElement, MapDisplayCursorType.HorizontalResize)
		{
		}
	}
}
