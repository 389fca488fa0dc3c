using System;
using System.Collections.Generic;
using System.Globalization;
using Valtenor.Cartography.AutoLabelPlacement;
using log4net;

namespace Karta.DefaultMapping
{
    /// <summary>
    /// Contains a list of painting slots. This list is parsed during the map painting,
    /// in order to paint all the map elements.
    /// </summary>
    public class MapPaintingSlotsList
    {
        private static readonly ILog log = LogManager.GetLogger(typeof (MapPaintingSlotsList));

        // Implementation notes:
        // This is implemented in the naive way, sinceit is quick to code and debug.
        // If performance suffers (probably not), we should use layers and B+ trees
        // instead of the list.

        /// <summary>
        /// The list of painting slots.
        /// </summary>
        private List<MapPaintingSlot> paintingSlots = new List<MapPaintingSlot>();

        /// <summary>
        /// Remembers if the slots need to be resorted.
        /// </summary>
        private bool resortNeeded = false;

        /// <summary>
        /// Adds the painting slot as specified.
        /// </summary>
        public void AddSlot(MapPaintingSlot slot)
        {
            // Adding only marks the list dirty; callers must run ResortSlotsIfNeeded before
            // enumerating or the new slot is painted in insertion order.
            paintingSlots.Add(slot);
            resortNeeded = true;
        }

        /// <summary>
        /// Enumerates over all the slots in the list.
        /// </summary>
        public IEnumerable<MapPaintingSlot> EnumerateSlots()
        {
            // Returns the live list, not a copy, so the order seen is only correct after a resort
            // and the list must not be changed while it is being enumerated.
            return paintingSlots;
        }

        /// <summary>
        /// Removes all paining slots for the specified layer.
        /// </summary>
        public void RemovePaintingSlotsForLayer(IMapDataLayer layer)
        {
            // Removal keeps the remaining slots in sorted order, so no resort flag is set here.
            paintingSlots.RemoveAll(delegate(MapPaintingSlot slot)
            {
                return slot.IsOwnedByLayer(layer);
            });
        }

        /// <summary>
        /// Sorts at most once per batch of additions; calling it repeatedly with no new slots costs
        /// nothing.
        /// </summary>
        public void ResortSlotsIfNeeded()
        {
            if (resortNeeded)
            {
                // List<T>.Sort is not stable, so slots that compare equal on cycle, layer, phase
                // and order id may come out in any relative order after each resort.
                paintingSlots.Sort();
                resortNeeded = false;
                // Dumped only after an actual sort, so the debug log shows the order that will be
                // painted.
                DumpSlots();
            }
        }

        private void DumpSlots()
        {
            // Checked up front so that ToString is not called for every slot when debug logging is
            // off.
            if (log.IsDebugEnabled)
            {
                log.Debug("Painting slots:");
                foreach (MapPaintingSlot slot in paintingSlots)
                {
                    log.Debug(slot.ToString());
                }
            }
        }
    }

    /// <summary>
    /// A single element in the sorted painting list, with all its data.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1036:OverrideMethodsOnComparableTypes")]
    public class MapPaintingSlot : IComparable<MapPaintingSlot>
    {
        private readonly string name;
        private readonly bool preparationPhase;
        private IPaintableMapElement mapElement;
        private int orderId;
        private int paintingCycle;

        public MapPaintingSlot(string name, IPaintableMapElement mapElement, int paintingCycle, int layer,
                               bool preparationPhase, int orderId)
        {
            this.name = name;
            this.mapElement = mapElement;
            this.layer = layer;
            this.preparationPhase = preparationPhase;
            this.orderId = orderId;
            this.paintingCycle = paintingCycle;
        }

        /// <summary>
        /// Returns the name of this painting slot.
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        public int Layer
        {
            get { return layer; }
        }

        public int PaintingCycle
        {
            get { return paintingCycle; }
        }

        public bool PreparationPhase
        {
            get { return preparationPhase; }
        }

        public int OrderId
        {
            get { return orderId; }
        }

        private int layer;

        /// <summary>
        /// Compares the two painting slots.
        /// </summary>
        /// <param name="other">The second painting slot.</param>
        /// <returns>Similar to the <c>CompareTo</c> function in <c>IComparable</c> interface.</returns>
        public int CompareTo(MapPaintingSlot other)
        {
            int result = paintingCycle.CompareTo(other.paintingCycle);
            if (result != 0)
            {
                return result;
            }
            result = layer.CompareTo(other.layer);
            if (result != 0)
            {
                return result;
            }
            // Negated so that slots with preparationPhase true sort before those with false at the
            // same cycle and layer, because bool compares false below true.
            result = (-(preparationPhase.CompareTo(other.preparationPhase)));
            if (result != 0)
            {
                return result;
            }
            result = orderId.CompareTo(other.orderId);
            if (result != 0)
            {
                return result;
            }
            return 0;
        }

        /// <summary>
        /// Returns true if this painting slot is owned by the specified layer.
        /// </summary>
        /// <param name="layer">The layer in question.</param>
        /// <returns>true if this painting slot is owned by the specified layer.</returns>
        public bool IsOwnedByLayer(IMapDataLayer layer)
        {
            // Ownership is matched by layer id, not by reference, so any layer object with the
            // same id claims these slots.
            return mapElement.OwnerLayerId == layer.LayerId;
        }

        /// <summary>
        /// Paints the map element with the specified parameters.
        /// </summary>
        /// <param name="context">The map rendering context for painting.</param>
        public void Paint(IMapRenderingContext context)
        {
            // The reference value is reset to 1.0 before each call, so no element inherits a value
            // set by the element painted before it.
            context.SetReferenceValue(1.0);
            mapElement.Paint(context);
        }

        public void CollectLabels(LabelPlacementProblem labels, IMapRenderingContext context)
        {
            context.SetReferenceValue(1.0);
            mapElement.CollectLabels(labels, context);
        }

        public void PaintLabels(LabelPlacementSolution labels, IMapRenderingContext context)
        {
            context.SetReferenceValue(1.0);
            mapElement.PaintLabels(labels, context);
        }

        /// <summary>
        /// Creates an almost deep copy of this map painting slot. The map element
        /// is not copied (but rendering optimizations are).
        /// </summary>
        public MapPaintingSlot Clone()
        {
            IPaintableMapElement clonedMapElement = mapElement.CloneElementForRendering();
            // Only the element is cloned; the name and all sort keys are copied, so the clone
            // sorts to the same position as the original.
            return new MapPaintingSlot(name, clonedMapElement, paintingCycle, layer, preparationPhase, orderId);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} (cycle={1}, layer={2}, prep={3}, order={4})", name,
                                 paintingCycle, layer, preparationPhase, orderId);
        }
    }
}
