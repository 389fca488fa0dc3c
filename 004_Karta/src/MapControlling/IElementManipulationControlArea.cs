/*
 * Callbacks for a control area on entering, moving within, leaving and confirming a manipulation.
 */
namespace Karta.MapControlling
{
    public interface IElementManipulationControlArea
    {
        void OnManipulationEnter();
        void OnManipulationMouseMoved();
        void OnManipulationLeave();
        void OnManipulationConfirmed();
    }
}
