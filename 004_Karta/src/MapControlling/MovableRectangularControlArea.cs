/*
 * Lets the user drag a selected element by a band along the border of its view bounds.
 * BeginControl stores the controller and starts an ElementMoveStateMachineDefinition machine in
 * Manipulating, and ProcessControlEvent feeds it events that call back the OnManipulation methods.
 * Entering records the anchor mouse point, each move redraws a preview rectangle offset by the
 * mouse delta, and confirmation passes the anchor and delta to MoveElement.
 */
using Valtenor.Geometry;
using Karta.StateMachines;

namespace Karta.MapControlling
{
	public class MovableRectangularControlArea : ITouchableMapElementControlArea, IElementManipulationControlArea
	{
		private readonly IResizableTouchableMapElement mapElement;
		private readonly int areaBorderWidth;

		private SmartStateMachine<ElementManipulationState, MapControllerEvent, IElementManipulationControlArea> stateMachine;
		/// <summary>
		/// The mouse point at the start of the drag; every delta is measured from it.
		/// </summary>
		private MousePosition initialMousePoint;
		private IMapDisplayController mapDisplayController;

		public MovableRectangularControlArea(IResizableTouchableMapElement mapElement, int areaBorderWidth)
		{
			this.mapElement = mapElement;
			this.areaBorderWidth = areaBorderWidth;
		}

		public TouchableMapElementControlAreaOptions Options
		{
			get { return TouchableMapElementControlAreaOptions.ActivateOnSelection; }
		}

		public MapDisplayCursorType CursorType
		{
			get { return MapDisplayCursorType.Move; }
		}

		public ITouchableMapElement MapElement
		{
			get { return mapElement; }
		}

		/// <summary>
		/// This must run before ProcessControlEvent or any OnManipulation call, because both fields
		/// it sets are used there.
		/// </summary>
		public void BeginControl(IMapDisplayController mapDisplayController)
		{
			this.mapDisplayController = mapDisplayController;
			stateMachine = new SmartStateMachine<ElementManipulationState, MapControllerEvent, IElementManipulationControlArea>(
				new ElementMoveStateMachineDefinition(), ElementManipulationState.Manipulating, this);
		}

		public void HighlightMapElement(IDisplayHighlighter displayHighlighter)
		{
			mapElement.Highlight(displayHighlighter);
		}

		/// <summary>
		/// A point hits only in the ring between the bounds and the bounds shrunk by
		/// areaBorderWidth, so the inside of the element does not start a move.
		/// </summary>
		public bool IsInside(int x, int y)
		{
			Bounds2 outer = mapElement.ElementViewBounds;
			Bounds2 inner = outer.Inflate(-areaBorderWidth, -areaBorderWidth);
			return outer.IsInside(x, y) && !inner.IsInside(x, y);
		}

		public bool ProcessControlEvent(MapControllerEvent mapControllerEvent)
		{
			stateMachine.FireEvent(mapControllerEvent);
			// Stays active while manipulating; true hands control back.
			return stateMachine.CurrentState != ElementManipulationState.Manipulating;
		}

		public void RegisterSelectionHandle(IDisplayHighlighter displayHighlighter)
		{
			// do nothing
		}

		public void UnhighlightMapElement(IDisplayHighlighter displayHighlighter)
		{
			mapElement.Unhighlight(displayHighlighter);
		}

		public void OnManipulationEnter()
		{
			initialMousePoint = mapDisplayController.LastTouchScreenEventData.TouchPoint;
			OnManipulationMouseMoved();
		}

		public void OnManipulationMouseMoved()
		{
			// The previous preview is cleared before the new one is registered and then published
			// by UpdateSelectionLines.
			mapDisplayController.DisplayHighlighter.ClearSelectionLines();
			IPointF2 delta = CalculateMovementDeltaFromInitialAnchor();
			// The element itself is left unchanged here; only the preview rectangle is offset.
			Bounds2 newBounds = mapElement.ElementViewBounds.Offset(delta);
			mapDisplayController.DisplayHighlighter.RegisterSelectionRectangle(newBounds.ToBounds2Int());
			mapDisplayController.DisplayHighlighter.RegisterSelectionLine(0, 0, 1, 0);
			mapDisplayController.DisplayHighlighter.UpdateSelectionLines();
		}

		public void OnManipulationLeave()
		{
			mapDisplayController.DisplayHighlighter.ClearSelectionLines();
		}

		public void OnManipulationConfirmed()
		{
			// The delta is recomputed from the final mouse point; for example, an anchor at
			// (100,100) and a release at (130,90) move the element by (30,-10).
			MousePosition mousePosition = mapDisplayController.LastTouchScreenEventData.TouchPoint;
			PointF2 anchor = new PointF2(initialMousePoint.X, initialMousePoint.Y);
			PointF2 mousePosition2 = new PointF2(mousePosition.X, mousePosition.Y);
			IPointF2 delta = mousePosition2.Subtract(anchor);
			mapElement.MoveElement(anchor, delta);
		}

		private IPointF2 CalculateMovementDeltaFromInitialAnchor()
		{
			MousePosition mousePosition = mapDisplayController.LastTouchScreenEventData.TouchPoint;
			return new PointF2(mousePosition.X - initialMousePoint.X, mousePosition.Y - initialMousePoint.Y);
		}
	}
}
