/*
 * Generic ordered list of items that also carries asset data. Add and Items change the same list,
 * and duplicates or nulls are kept.
 */
using System.Collections.Generic;

namespace Karta.D3.Collada
{
    public class Library<TType> : ColladaAsset
    {
        private List<TType> items = new List<TType>();

        public int ItemsCount
        {
            get { return items.Count; }
        }

        public IList<TType> Items
        {
            get { return items; }
        }

        public void Add(TType item)
        {
            items.Add(item);
        }
    }
}
