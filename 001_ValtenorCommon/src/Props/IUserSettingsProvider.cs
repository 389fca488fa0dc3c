namespace Valtenor.Common.Props
{
    /// <summary>
    /// Declares user settings (with their defaults) into a schema.
    /// </summary>
    public interface IUserSettingsProvider
    {
        /// <summary>
        /// Registers the settings of this provider.
        /// </summary>
        /// <param name="builder">The schema builder.</param>
        void RegisterSettings(PropertiesSchemaBuilder builder);
    }
}
