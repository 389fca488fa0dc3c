/*
 * Maps a pair of keys to one value by using a KeyValuePair of the two keys as the key of an inner
 * dictionary. KeyValuePair does not override equality, so lookups compare both keys field by
 * field.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Valtenor.Common.DataStructures {
    [SuppressMessage("Microsoft.Design", "CA1005:AvoidExcessiveParametersOnGenericTypes")]
    [SuppressMessage("Microsoft.Naming", "CA1711:IdentifiersShouldNotHaveIncorrectSuffix")]
    public class DoubleDictionary<TKey1, TKey2, TValue> {
        private Dictionary<KeyValuePair<TKey1, TKey2>, TValue> dict = new Dictionary<KeyValuePair<TKey1, TKey2>, TValue>();

        public void Add(TKey1 key1, TKey2 key2, TValue value) {
            // Adding the same pair twice throws ArgumentException. The indexer throws
            // KeyNotFoundException for an absent pair, so check with ContainsKeyCombination first.
            dict.Add(new KeyValuePair<TKey1, TKey2>(key1, key2), value);
        }

        public bool ContainsKeyCombination(TKey1 key1, TKey2 key2) {
            return dict.ContainsKey(new KeyValuePair<TKey1, TKey2>(key1, key2));
        }

        [SuppressMessage("Microsoft.Design", "CA1023:IndexersShouldNotBeMultidimensional")]
        public TValue this[TKey1 key1, TKey2 key2] {
            get { return dict[new KeyValuePair<TKey1, TKey2>(key1, key2)]; }
        }
    }
}
