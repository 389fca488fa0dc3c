/*
 * Abstract edge area that turns a drag into a resize. BeginControl stores the controller and
 * starts a fresh resize state machine in Manipulating, with this area as its context. Each control
 * event is then fired into it. On every mouse move, the subclass computes nullable sides, which
 * are merged into the element's current view bounds and drawn as a preview rectangle. On confirm,
 * the same calculation is passed to the element's ResizeElement. The area activates on hover or on
 * selection.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Valtenor.Geometry;
using Karta.MapControlling;
using Karta.StateMachines;

namespace Karta.MapControlling
{
	public abstract class ResizeEdgeControlAreaBase : StraightEdgeControlArea, IElementManipulationControlArea
	{
		SmartStateMachine<ElementManipulationState, MapControllerEvent, IElementManipulationControlArea> stateMachine;

		protected ResizeEdgeControlAreaBase(IResizableTouchableMapElement mapElement, MapDisplayCursorType cursorType)
			: base(mapElement, cursorType, TouchableMapElementControlAreaOptions.ActivateOnHover | TouchableMapElementControlAreaOptions.ActivateOnSelection)
		{
		}

		/// <summary>
		/// Each out value is null when that side should stay where it is; a value replaces that
		/// side.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId="0#")]
		[SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId="1#")]
		[SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId="2#")]
		[SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId="3#")]
		protected abstract void CalculateResizedElementBounds(out float? minX, out float? minY, out float? maxX, out float? maxY);

		public override void BeginControl(IMapDisplayController mapDisplayController)
		{
			base.BeginControl(mapDisplayController);
			// A new machine is built on every BeginControl, so each drag starts in Manipulating.
			// ProcessControlEvent needs BeginControl to have run first, or stateMachine is still
			// null.
			stateMachine = new SmartStateMachine<ElementManipulationState, MapControllerEvent, IElementManipulationControlArea>
				(new ElementResizeStateMachineDefinition(), ElementManipulationState.Manipulating, this);
		}

		public override bool ProcessControlEvent(MapControllerEvent mapControllerEvent)
		{
			stateMachine.FireEvent(mapControllerEvent);
			// Returns true once the manipulation is confirmed or aborted, which hands control back.
			return stateMachine.CurrentState != ElementManipulationState.Manipulating;
		}

		public virtual void OnManipulationEnter()
		{
			// Entering draws the preview at once, before any mouse move arrives.
			this.OnManipulationMouseMoved();
		}

		public virtual void OnManipulationMouseMoved()
		{
			// Earlier preview lines are cleared first so that only the current rectangle is shown.
			this.MapDisplayController.DisplayHighlighter.ClearSelectionLines();

			float? minX;
			float? minY;
			float? maxX;
			float? maxY;
			this.CalculateResizedElementBounds(out minX, out minY, out maxX, out maxY);

			// Sides returned as null take their value from the element's current view bounds.
			Bounds2 rect = this.ResizableMapElement.ElementViewBounds.Clone();
			if (minX != null) rect.MinX = minX.Value;
			if (minY != null) rect.MinY = minY.Value;
			if (maxX != null) rect.MaxX = maxX.Value;
			if (maxY != null) rect.MaxY = maxY.Value;

			this.MapDisplayController.DisplayHighlighter.RegisterSelectionRectangle(rect.ToBounds2Int());

			this.MapDisplayController.DisplayHighlighter.RegisterSelectionLine(0, 0, 1, 0);
			this.MapDisplayController.DisplayHighlighter.UpdateSelectionLines();
		}

		public virtual void OnManipulationLeave()
		{
			this.MapDisplayController.DisplayHighlighter.ClearSelectionLines();
		}

		public virtual void OnManipulationConfirmed()
		{
			float? minX;
			float? minY;
			float? maxX;
			float? maxY;
			// The bounds are recomputed from the latest touch point and modifiers and passed on
			// with their nulls, so the element itself decides how to treat unchanged sides.
			this.CalculateResizedElementBounds(out minX, out minY, out maxX, out maxY);
			this.ResizableMapElement.ResizeElement(minX, minY, maxX, maxY);
		}

		protected IResizableTouchableMapElement ResizableMapElement
		{
			get { return (IResizableTouchableMapElement)this.MapElement; }
		}

		protected float ElementAspectRatio
		{
			get 
			{
				Bounds2 modelBounds = this.ResizableMapElement.ElementViewBounds;
				// Width over height of the current view bounds, for example 40 by 20 gives 2. The
				// subclasses use it to derive one dimension from the other.
				return (float) Math.Abs((modelBounds.MaxX - modelBounds.MinX) / (modelBounds.MaxY - modelBounds.MinY));
			}
		}
	}
}
