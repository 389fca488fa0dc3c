/*
 * TState carries no constraint, so the current state need not be an IState. CA1030 is suppressed
 * because FireEvent is a method rather than a .NET event.
 */
using System.Diagnostics.CodeAnalysis;

namespace Karta.StateMachines {
    public interface IStateMachine<TState, TEvent> {
        TState CurrentState { get; }

        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "event")]
        void FireEvent(TEvent @event);
    }
}
