namespace Valtenor.Common.Props
{
    using Valtenor.Common.Events;

    /// <summary>
    /// Component that wants to be told about user settings changes.
    /// </summary>
    public interface IUserSettingsListener : IListener<PropertiesEventArgs>
    {
    }
}
