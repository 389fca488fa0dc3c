/*
 * Defines the state machine for dragging an element. While in Manipulating, mouse moves and Shift
 * changes refresh the preview, Escape aborts and releasing the left button confirms. Each handler
 * only forwards to the control area passed as context.
 */
using Karta.StateMachines;

namespace Karta.MapControlling
{
	public class ElementMoveStateMachineDefinition : SmartStateMachineDefinition<ElementManipulationState, MapControllerEvent, IElementManipulationControlArea>
	{
		public ElementMoveStateMachineDefinition()
		{
			ForState(ElementManipulationState.Manipulating)
				.WhenEnteringDo(OnMoveEnter)
				.WhenEventChangeState(MapControllerEvent.EscapePressedEvent, ElementManipulationState.ManipulationAborted)
				.WhenEventChangeState(MapControllerEvent.LeftMouseButtonUnpressedEvent, ElementManipulationState.ManipulationConfirmed)
				.WhenEventDo(MapControllerEvent.ShiftPressedEvent, OnMoveMouseMoved)
				.WhenEventDo(MapControllerEvent.ShiftUnpressedEvent, OnMoveMouseMoved)
				.WhenEventDo(MapControllerEvent.MouseMovedEvent, OnMoveMouseMoved)
				.WhenLeavingDo(OnMoveLeave);

			// The move is committed only here, through OnManipulationConfirmed.
			ForState(ElementManipulationState.ManipulationConfirmed)
				.WhenEnteringDo(OnMoveConfirmed);
		}

		private static void OnMoveEnter(IElementManipulationControlArea controlArea)
		{
			controlArea.OnManipulationEnter();
		}

		private static void OnMoveMouseMoved(IElementManipulationControlArea controlArea)
		{
			controlArea.OnManipulationMouseMoved();
		}

		private static void OnMoveLeave(IElementManipulationControlArea controlArea)
		{
			controlArea.OnManipulationLeave();
		}

		private static void OnMoveConfirmed(IElementManipulationControlArea controlArea)
		{
			controlArea.OnManipulationConfirmed();
		}
	}
}
