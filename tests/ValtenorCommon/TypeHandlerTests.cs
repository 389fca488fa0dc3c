/*
 * Checks that KeyValueTypeHandler turns a dictionary into text and back without losing non-ASCII
 * characters, an empty value or a null value. It also checks that BoolTypeHandler names the
 * property in its FormatException.
 */
using System;
using System.Collections.Generic;
using Valtenor.Common.Parsing;
using Valtenor.Common.Props.PropertyTypes;
using Xunit;

namespace Tests.ValtenorCommon {
    public class TypeHandlerTests {
        [Fact]
        public void KeyValueHandlerRoundTripsThroughText() {
            var handler = new KeyValueTypeHandler();
            var value = new Dictionary<string, string> { { "name", "Škofja Loka" }, { "empty", "" }, { "none", null } };

            string text = handler.ValueToString(value);
            var parsed = (IDictionary<string, string>)handler.ParseValue("prop", text, new ParsingContext());

            // Equality covers both the empty string and the null value, so the text form must keep
            // the two apart.
            Assert.Equal(value, parsed);
        }

        [Fact]
        public void BoolHandlerRejectsInvalidText() {
            var ex = Assert.Throws<FormatException>(() => new BoolTypeHandler().ConvertFrom("map.grid", "maybe"));
            Assert.Contains("map.grid", ex.Message);
        }
    }
}
