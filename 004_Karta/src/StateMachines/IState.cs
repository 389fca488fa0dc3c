/*
 * A state is entered with an event and then processes later events, returning a next state of the
 * same event type. The @event prefix escapes the C# keyword.
 */
using System.Diagnostics.CodeAnalysis;

namespace Karta.StateMachines {
    public interface IState<TEvent> {
        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "event")]
        void Enter(TEvent @event);

        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "event")]
        IState<TEvent> ProcessEventAndReturnNextStateIfAny(TEvent @event);
    }
}
