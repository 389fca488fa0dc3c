using Karta.DefaultMapping;

namespace Karta
{
    /// <summary>
    /// Collects painting slots from layers; slots are ordered by preparation phase, painting cycle,
    /// layer and then orderId.
    /// </summary>
    public interface IMapPaintingSlotsRegistry
    {
        /// <summary>
        /// Adds an element to map painting slots list
        /// </summary>
        /// <param name="slotName">Slot name</param>
        /// <param name="mapElement">Map element to add</param>
        /// <param name="paintingCycle">Slot priority / painting cycle</param>
        /// <param name="layer">Layer priority - allows for lower priority slots to be painted before higher priority slots</param>
        /// <param name="preparationPhase">Slots with preparationPhase == true are executed before slots with preparationPhase == false when all objects are collected on the map.</param>
        /// <param name="orderId">Allows for custom ordering of slots with the same paintingCycle values.</param>
        void RegisterSlot(string slotName,
                          IPaintableMapElement mapElement,
                          int paintingCycle,
                          int layer,
                          bool preparationPhase,
                          int orderId);

        /// <summary>
        /// Registers an already built slot.
        /// </summary>
        void RegisterSlot(MapPaintingSlot slot);
    }
}
