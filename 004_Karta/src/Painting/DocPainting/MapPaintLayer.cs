/*
 * Holds a named layer as an ordered list of paint groups, which can be added or removed by a
 * condition.
 */
using System;
using System.Collections.Generic;

namespace Karta.Painting.DocPainting
{
    public class MapPaintLayer
    {
        private readonly string layerName;
        private List<MapPaintGroup> groups = new List<MapPaintGroup>();

        public MapPaintLayer(string layerName)
        {
            this.layerName = layerName;
        }

        public string LayerName
        {
            get { return layerName; }
        }

        public IList<MapPaintGroup> Groups
        {
            // Live list; the optimizer's layer test reads its count, and callers can change it
            // directly.
            get { return groups; }
        }

        public void AddGroup(MapPaintGroup group)
        {
            groups.Add(group);
        }

        public void RemoveGroups(Predicate<MapPaintGroup> predicate)
        {
            groups.RemoveAll(predicate);
        }
    }
}
