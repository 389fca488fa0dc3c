/*
 * Registers an object's painting slots with the given slots registry.
 */
namespace Karta
{
    public interface IPaintableObjectsFactory
    {
        #region Functions

        void RegisterPaintingSlots(IMapPaintingSlotsRegistry mapPaintingSlotsRegistry);

        #endregion
    }
}
