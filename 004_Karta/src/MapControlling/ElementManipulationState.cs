/*
 * States of an element manipulation: idle, aborted, confirmed or in progress.
 */
namespace Karta.MapControlling
{
    public enum ElementManipulationState
    {
        NotInManipulation,
        ManipulationAborted,
        ManipulationConfirmed,
        Manipulating
    }
}
