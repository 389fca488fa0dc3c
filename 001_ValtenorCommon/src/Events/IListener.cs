namespace Valtenor.Common.Events {
    /// <summary>
    /// Marks a component that listens to messages sent through the event aggregator.
    /// </summary>
    public interface IListener {
    }
}
