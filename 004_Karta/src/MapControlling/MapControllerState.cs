/*
 * Names the modes a map controller can be in, such as panning, zoom selection, selecting variants,
 * and hovering or controlling selection handles.
 */
namespace Karta.MapControlling
{
    public enum MapControllerState
    {
        ClickOnMap,

        Default,

        Panning,

        PrepareForZoomSelection,

        SelectingDefault,

        SelectingPanning,

        SelectingWaitForPan,

        WaitForPan,

        ZoomSelection,

        HoveringMapElement,

        HoveringSelectionHandle,

        ControllingSelectionHandle,
    }
}
