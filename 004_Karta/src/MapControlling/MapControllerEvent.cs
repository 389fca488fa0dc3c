/*
 * Lists the events a map controller reacts to: key presses, mouse button, wheel and movement
 * actions, map redraws, a pan-wait timer, and hover changes over map elements and selection
 * handles.
 */
namespace Karta.MapControlling
{
    public enum MapControllerEvent
    {
        EscapePressedEvent,

        KeyNormalModePressedEvent,

        KeySelectionModePressedEvent,

        LeftMouseButtonClickEvent,

        LeftMouseButtonPressedEvent,

        LeftMouseButtonUnpressedEvent,

        LeftMouseButtonDoubleClickEvent,

        RightMouseButtonClickEvent,

        MouseWheelTurnedEvent,

        MapRedrawnEvent,

        MouseMovedEvent,

        /// <summary>
        /// Shift and Ctrl each have a pressed and an unpressed member, so a handler can follow
        /// whether the key is held.
        /// </summary>
        ShiftPressedEvent,

        ShiftUnpressedEvent,

        CtrlPressedEvent,

        CtrlUnpressedEvent,

        WaitForPanTimerEvent,

        MapElementHover,
        
        MapElementUnhover,

        SelectionHandleHover,

        SelectionHandleUnhover,

        SelectionHandleRelinquishedControl,
    }
}
