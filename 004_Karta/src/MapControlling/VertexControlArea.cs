/*
 * Circular control area around a single point that hit-tests by squared distance and reports
 * ActivateOnSelection as its only option. SetPosition moves the center. RegisterSelectionHandle
 * draws a handle there with the same radius. Highlighting is forwarded to the map element.
 * BeginControl stores the display controller that subclasses read, so that property is null before
 * then.
 */
using Karta.MapControlling;

namespace Karta.MapControlling
{
	public abstract class VertexControlArea : ITouchableMapElementControlArea
	{
		readonly ITouchableMapElement mapElement;
		readonly MapDisplayCursorType cursorType;
		int x, y;
		readonly int radius;
		/// <summary>
		/// Kept precomputed so that IsInside needs no square root.
		/// </summary>
		readonly int radiusSquare;

		IMapDisplayController mapDisplayController;

		protected VertexControlArea(ITouchableMapElement mapElement, MapDisplayCursorType cursorType, int radius)
		{
			this.mapElement = mapElement;
			this.cursorType = cursorType;
			this.radius = radius;
			this.radiusSquare = radius * radius;
		}

		public abstract bool ProcessControlEvent(MapControllerEvent mapControllerEvent);

		public TouchableMapElementControlAreaOptions Options
		{
			get { return TouchableMapElementControlAreaOptions.ActivateOnSelection; }
		}

		public MapDisplayCursorType CursorType
		{
			get { return this.cursorType; }
		}

		public ITouchableMapElement MapElement
		{
			get { return this.mapElement; }
		}

		public virtual void BeginControl(IMapDisplayController mapDisplayController)
		{
			this.mapDisplayController = mapDisplayController;
		}

		public void HighlightMapElement(IDisplayHighlighter displayHighlighter)
		{
			this.mapElement.Highlight(displayHighlighter);
		}

		public bool IsInside(int x, int y)
		{
			// Any negative center coordinate makes the area match no point.
			if (this.x < 0 || this.y < 0)
				return false;

			// With the center at (100, 100) and radius 10, point (106, 108) gives 36 + 64 = 100 ≤
			// 100, so it is inside; the boundary counts.
			return ((this.x - x) * (this.x - x)) +
				((this.y - y) * (this.y - y)) <= this.radiusSquare;
		}

		public void RegisterSelectionHandle(IDisplayHighlighter displayHighlighter)
		{
			displayHighlighter.RegisterSelectionHandle(this.x, this.y, this.radius);
		}

		public void SetPosition(int x, int y)
		{
			this.x = x;
			this.y = y;
		}

		public void UnhighlightMapElement(IDisplayHighlighter displayHighlighter)
		{
			this.mapElement.Unhighlight(displayHighlighter);
		}

		protected IMapDisplayController MapDisplayController
		{
			get { return this.mapDisplayController; }
		}
	}
}
