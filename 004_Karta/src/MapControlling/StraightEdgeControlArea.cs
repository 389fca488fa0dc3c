/*
 * Rectangular control area that hit-tests against bounds set through SetPosition. Highlighting and
 * unhighlighting are forwarded to the map element. No selection handle is registered. BeginControl
 * stores the display controller that subclasses read through MapDisplayController, so that
 * property is null until BeginControl runs. ProcessControlEvent is left to subclasses.
 */
using System.Diagnostics.CodeAnalysis;
using Karta.MapControlling;

namespace Karta.MapControlling
{
	[SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly",
		MessageId = "StraightEdge")]
	public abstract class StraightEdgeControlArea : ITouchableMapElementControlArea
	{
		readonly ITouchableMapElement mapElement;
		readonly MapDisplayCursorType cursorType;
		readonly TouchableMapElementControlAreaOptions options;
		/// <summary>
		/// These bounds stay zero until SetPosition runs, and with zero bounds IsInside matches no
		/// point.
		/// </summary>
		int minX, minY, maxX, maxY;

		IMapDisplayController mapDisplayController;

		protected StraightEdgeControlArea(ITouchableMapElement mapElement, MapDisplayCursorType cursorType, TouchableMapElementControlAreaOptions options)
		{
			this.mapElement = mapElement;
			this.cursorType = cursorType;
			this.options = options;
		}

		public abstract bool ProcessControlEvent(MapControllerEvent mapControllerEvent);

		public TouchableMapElementControlAreaOptions Options
		{
			get { return this.options; }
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
			// The test is half-open: min edges are inside and max edges are not. With minX 5 and
			// maxX 15, x = 15 misses.
			return x >= this.minX && x < this.maxX &&
				y >= this.minY && y < this.maxY;
		}

		public void RegisterSelectionHandle(IDisplayHighlighter displayHighlighter)
		{
			// no handle to register
		}

		public void SetPosition(int minX, int minY, int maxX, int maxY)
		{
			this.minX = minX;
			this.minY = minY;
			this.maxX = maxX;
			this.maxY = maxY;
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
