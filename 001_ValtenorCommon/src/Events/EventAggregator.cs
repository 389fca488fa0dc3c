/*
 * Forwards messages to one globally assigned IEventAggregator. Before one is assigned SendMessage
 * does nothing, and assigning again replaces the previous one.
 */
namespace Valtenor.Common.Events {
    public static class EventAggregator {
        private static IEventAggregator eventAggregator;

        public static void AssignEventAggregator(IEventAggregator eventAggregator) {
            EventAggregator.eventAggregator = eventAggregator;
        }

        public static void SendMessage<TMessage>(TMessage message) {
            if (eventAggregator != null)
                eventAggregator.SendMessage(message);
        }
    }
}
