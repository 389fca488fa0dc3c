namespace Valtenor.Common.Props
{
    /// <summary>
    /// The application's user settings: a properties bag that can be persisted.
    /// </summary>
    public interface IUserSettings : IPropertiesBag
    {
        /// <summary>
        /// Persists the settings.
        /// </summary>
        void PersistSettings();
    }
}
