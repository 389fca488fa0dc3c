namespace Valtenor.Common.Events {
    /// <summary>
    /// Listener of messages of one type.
    /// </summary>
    /// <typeparam name="TMessage">The message type.</typeparam>
    public interface IListener<TMessage> : IListener {
        /// <summary>
        /// Handles a message.
        /// </summary>
        void HandleEvent(TMessage message);
    }
}
