/*
 * Builds SimpleUserSettings from one provider that declares three map settings. It checks the
 * declared defaults, the parsing of text into a double by SetValue, and a change event listing
 * only the changed id. It also checks the category metadata and the rejection of an undeclared id.
 */
using System.Collections.Generic;
using Valtenor.Common.Props;
using Xunit;

namespace Tests.ValtenorCommon {
    public class UserSettingsTests {
        private class Provider : IUserSettingsProvider {
            public void RegisterSettings(PropertiesSchemaBuilder builder) {
                // UseCategory tags the settings that follow with "map", which is read back below
                // through MetadataTagCategory.
                builder.UseCategory("map")
                    .Add("map.zoom", 3.5).Description("zoom")
                    .Add("map.grid", true)
                    .Add<string>("map.title");
            }
        }

        [Fact]
        public void SettingsKeepProviderDefaultsAndRaiseChangeWithParsedValue() {
            var settings = new SimpleUserSettings(new IUserSettingsProvider[] { new Provider() });
            var changed = new List<string>();
            settings.PropertyValueChanged += (s, e) => changed.AddRange(e.ChangedPropertiesIds);

            Assert.Equal(3.5, settings.Get2<double>("map.zoom"));
            Assert.True(settings.GetRequired<bool>("map.grid"));
            // map.title was declared without a default, so it reads as null.
            Assert.Null(settings.Get<string>("map.title"));

            // The value is given as text and parsed to the declared double type.
            settings.SetValue("map.zoom", "7.25");

            Assert.Equal(7.25, settings.Get2<double>("map.zoom", 0));
            Assert.Equal(new[] { "map.zoom" }, changed);
            Assert.Equal("map", settings.GetProperty("map.zoom").Descriptor[PropertyDescriptor.MetadataTagCategory]);
            // Only declared ids can be set; any other id throws KeyNotFoundException.
            Assert.Throws<KeyNotFoundException>(() => settings.SetValue("map.unknown", 1));
        }
    }
}
