/*
 * Defines the resize state machine that a resize control area drives with map controller events.
 * In Manipulating, entering and every mouse move forward to the control area passed as context.
 * Escape moves to ManipulationAborted and releasing the left button moves to
 * ManipulationConfirmed, whose entry action applies the resize. Leaving Manipulating runs the
 * leave action in both cases.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Karta.MapControlling;
using Karta.StateMachines;

namespace Karta.MapControlling
{
	public class ElementResizeStateMachineDefinition :
		SmartStateMachineDefinition<ElementManipulationState, MapControllerEvent, IElementManipulationControlArea>
	{
		public ElementResizeStateMachineDefinition()
		{
			// Shift and Ctrl press and release events rerun the mouse-move handler, so the preview
			// follows a modifier change even when the mouse stays still.
			this.ForState(ElementManipulationState.Manipulating)
				.WhenEnteringDo(OnResizeEnter)
				// abort
				.WhenEventChangeState(MapControllerEvent.EscapePressedEvent, ElementManipulationState.ManipulationAborted)
				// confirm
				.WhenEventChangeState(MapControllerEvent.LeftMouseButtonUnpressedEvent, ElementManipulationState.ManipulationConfirmed)
				// unconstrained manipulation
				.WhenEventDo(MapControllerEvent.ShiftPressedEvent, OnResizeMouseMoved)
				.WhenEventDo(MapControllerEvent.ShiftUnpressedEvent, OnResizeMouseMoved)
				// center-based manipulation
				.WhenEventDo(MapControllerEvent.CtrlPressedEvent, OnResizeMouseMoved)
				.WhenEventDo(MapControllerEvent.CtrlUnpressedEvent, OnResizeMouseMoved)
				// normal movement while manipulating
				.WhenEventDo(MapControllerEvent.MouseMovedEvent, OnResizeMouseMoved)
				.WhenLeavingDo(OnResizeLeave);

			// ManipulationAborted has no actions, so an abort does nothing beyond the leave action
			// of Manipulating.
			this.ForState(ElementManipulationState.ManipulationConfirmed)
				.WhenEnteringDo(OnResizeConfirmed);
		}


		// ---
		// manipulation state event handlers
		// ---

		static void OnResizeEnter(IElementManipulationControlArea controlArea)
		{
			controlArea.OnManipulationEnter();
		}

		static void OnResizeMouseMoved(IElementManipulationControlArea controlArea)
		{
			controlArea.OnManipulationMouseMoved();
		}

		static void OnResizeLeave(IElementManipulationControlArea controlArea)
		{
			controlArea.OnManipulationLeave();
		}

		static void OnResizeConfirmed(IElementManipulationControlArea controlArea)
		{
			controlArea.OnManipulationConfirmed();
		}
	}
}
