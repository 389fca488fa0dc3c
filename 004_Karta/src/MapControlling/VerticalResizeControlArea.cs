/*
 * Edge control area laid out as a horizontal strip 2×padding tall, centered on y and spanning minX
 * to maxX.
 */
using Valtenor.Geometry;

namespace Karta.MapControlling
{
	public abstract class VerticalResizeControlArea : ResizeEdgeControlAreaBase
	{
		public void SetPosition(int minX, int maxX, int y, int padding)
		{
			base.SetPosition(minX, y - padding, maxX, y + padding);
		}

		protected VerticalResizeControlArea(IResizableTouchableMapElement mapElement)
			: base(mapElement, MapDisplayCursorType.VerticalResize)
		{
		}
	}
}
