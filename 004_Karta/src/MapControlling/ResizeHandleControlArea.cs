using System;
using System.Diagnostics.CodeAnalysis;
using Valtenor.Geometry;
using Karta.StateMachines;

namespace Karta.MapControlling
{
	/// <summary>
	/// Base for the corner resize handles. The handle is a selection handle (a vertex area); a
	/// drag that starts on it is run by a resize state machine, as for the edge areas, which
	/// previews the new bounds while the mouse moves and resizes the element on confirmation.
	/// </summary>
	public abstract class ResizeHandleControlArea : SelectionHandleControlArea, IElementManipulationControlArea
	{
		SmartStateMachine<ElementManipulationState, MapControllerEvent, IElementManipulationControlArea> stateMachine;

		protected ResizeHandleControlArea(ITouchableMapElement mapElement, MapDisplayCursorType cursorType)
			: base(mapElement, cursorType)
		{
		}

		/// <summary>
		/// Gives the new sides of the element in view coordinates; a null side stays as it is.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId="0#")]
		[SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId="1#")]
		[SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId="2#")]
		[SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId="3#")]
		protected abstract void CalculateResizedElementBounds(out float? minX, out float? minY, out float? maxX, out float? maxY);

		public override void BeginControl(IMapDisplayController mapDisplayController)
		{
			base.BeginControl(mapDisplayController);
			// Each drag gets its own machine, starting in Manipulating.
			stateMachine = new SmartStateMachine<ElementManipulationState, MapControllerEvent, IElementManipulationControlArea>
				(new ElementResizeStateMachineDefinition(), ElementManipulationState.Manipulating, this);
		}

		public override bool ProcessControlEvent(MapControllerEvent mapControllerEvent)
		{
			stateMachine.FireEvent(mapControllerEvent);
			// True once the manipulation is confirmed or aborted, which hands control back.
			return stateMachine.CurrentState != ElementManipulationState.Manipulating;
		}

		public virtual void OnManipulationEnter()
		{
			OnManipulationMouseMoved();
		}

		public virtual void OnManipulationMouseMoved()
		{
			MapDisplayController.DisplayHighlighter.ClearSelectionLines();

			float? minX;
			float? minY;
			float? maxX;
			float? maxY;
			CalculateResizedElementBounds(out minX, out minY, out maxX, out maxY);

			// A clone, so the preview leaves the element's own bounds alone.
			Bounds2 rect = ResizableMapElement.ElementViewBounds.Clone();
			if (minX != null) rect.MinX = minX.Value;
			if (minY != null) rect.MinY = minY.Value;
			if (maxX != null) rect.MaxX = maxX.Value;
			if (maxY != null) rect.MaxY = maxY.Value;

			MapDisplayController.DisplayHighlighter.RegisterSelectionRectangle(rect.ToBounds2Int());
			MapDisplayController.DisplayHighlighter.UpdateSelectionLines();
		}

		public virtual void OnManipulationLeave()
		{
			MapDisplayController.DisplayHighlighter.ClearSelectionLines();
		}

		public virtual void OnManipulationConfirmed()
		{
			float? minX;
			float? minY;
			float? maxX;
			float? maxY;
			CalculateResizedElementBounds(out minX, out minY, out maxX, out maxY);
			ResizableMapElement.ResizeElement(minX, minY, maxX, maxY);
		}

		protected IResizableTouchableMapElement ResizableMapElement
		{
			get { return (IResizableTouchableMapElement)MapElement; }
		}

		/// <summary>
		/// Width over height of the element's view bounds, always positive.
		/// </summary>
		protected float ElementAspectRatio
		{
			get
			{
				Bounds2 bounds = ResizableMapElement.ElementViewBounds;
				return (float)Math.Abs((bounds.MaxX - bounds.MinX) / (bounds.MaxY - bounds.MinY));
			}
		}
	}
}
