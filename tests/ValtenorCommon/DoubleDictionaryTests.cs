/*
 * Checks that DoubleDictionary stores values under a pair of keys. The same first key with
 * different second keys gives separate entries. A repeated pair throws ArgumentException, and
 * reading a missing pair throws KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using Valtenor.Common.DataStructures;
using Xunit;

namespace Tests.ValtenorCommon {
    public class DoubleDictionaryTests {
        [Fact]
        public void KeysAreLookedUpAsPairs() {
            var dict = new DoubleDictionary<string, int, string>();
            dict.Add("a", 1, "a1");
            dict.Add("a", 2, "a2");

            Assert.Equal("a2", dict["a", 2]);
            Assert.True(dict.ContainsKeyCombination("a", 1));
            Assert.False(dict.ContainsKeyCombination("b", 1));
            // Only the exact pair counts as a duplicate; "a", 2 was accepted above.
            Assert.Throws<ArgumentException>(() => dict.Add("a", 1, "again"));
            Assert.Throws<KeyNotFoundException>(() => dict["b", 1]);
        }
    }
}
