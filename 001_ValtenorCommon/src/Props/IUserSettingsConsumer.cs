namespace Valtenor.Common.Props
{
    /// <summary>
    /// Component that declares and reads user settings when created and stores them back when destroyed.
    /// </summary>
    public interface IUserSettingsConsumer
    {
        /// <summary>
        /// Declares the settings the component needs and reads their values.
        /// </summary>
        /// <param name="builder">The schema builder.</param>
        /// <param name="userSettings">The user settings.</param>
        void ConsumeSettings(PropertiesSchemaBuilder builder, IUserSettings userSettings);

        /// <summary>
        /// Writes the component's state back into the settings.
        /// </summary>
        /// <param name="userSettings">The user settings.</param>
        void PersistSettings(IUserSettings userSettings);
    }
}
