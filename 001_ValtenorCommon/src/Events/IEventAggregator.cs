namespace Valtenor.Common.Events {
    /// <summary>
    /// Delivers messages to the registered listeners that handle their type.
    /// </summary>
    public interface IEventAggregator {
        /// <summary>
        /// Registers a listener (an object implementing one or more <see cref="IListener{TMessage}"/>).
        /// </summary>
        void AddListener(object listener);

        /// <summary>
        /// Unregisters a listener.
        /// </summary>
        void RemoveListener(object listener);

        /// <summary>
        /// Sends a message to the listeners of its type.
        /// </summary>
        void SendMessage<TMessage>(TMessage message);
    }
}
