/*
 * Vertex control area with a fixed hit radius of 10; subclasses supply the cursor type and handle
 * the events.
 */
using Karta.MapControlling;

namespace Karta.MapControlling
{
	public abstract class SelectionHandleControlArea : VertexControlArea
	{
		protected SelectionHandleControlArea(ITouchableMapElement mapElement, MapDisplayCursorType cursorType)
			: base(mapElement, cursorType, 10)
		{
		}
	}
}
