namespace Valtenor.Common.Props
{
    using System.Diagnostics.CodeAnalysis;
    using System.Collections.Generic;

    /// <summary>
    /// Allows for a user settings container to be built.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class SimpleUserSettings : PropertiesBag, IUserSettings
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleUserSettings"/> class.
        /// </summary>
        public SimpleUserSettings()
            : base(new PropertiesSchema(new TypeHandlersRegistry(new SimpleTypeHandlersFactory())), false)
        {
            this.EnterRuntimeMode();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleUserSettings"/> class.
        /// </summary>
        /// <param name="providers">The providers.</param>
        public SimpleUserSettings(IEnumerable<IUserSettingsProvider> providers)
            : base(new PropertiesSchema(new TypeHandlersRegistry(new SimpleTypeHandlersFactory())), false)
        {
            // Providers register into this bag's own schema, so every property they declare
            // becomes valid for this instance only.
            PropertiesSchemaBuilder builder = new PropertiesSchemaBuilder(this.Schema);

            // Providers run in enumeration order; a null sequence throws here before any provider
            // is registered.
            foreach (IUserSettingsProvider provider in providers)
            {
                provider.RegisterSettings(builder);
            }

            // Settings raise PropertyValueChanged once the providers have declared them.
            this.EnterRuntimeMode();
        }

        /// <summary>
        /// Persists the settings.
        /// </summary>
        public void PersistSettings()
        {
        }
    }
}
