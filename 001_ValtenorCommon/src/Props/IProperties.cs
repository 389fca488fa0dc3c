namespace Valtenor.Common.Props
{
    /// <summary>
    /// Owner of <see cref="IProperty"/> instances: tells them the type mode and receives their change notifications.
    /// </summary>
    public interface IProperties
    {
        /// <summary>
        /// Gets a value indicating whether values are cast strictly (no permissive conversions).
        /// </summary>
        bool UseStrictTypeMode { get; }

        /// <summary>
        /// Notifies the owner that the value of a property has changed.
        /// </summary>
        /// <param name="propertyId">The property identifier.</param>
        /// <param name="propertyValue">The new value.</param>
        void NotifyPropertyValueChanged(string propertyId, object propertyValue);
    }
}
