/*
 * Runs a state machine in which each state object decides the next state for an event; a null
 * result keeps the current state, and any other result becomes the current state.
 */
namespace Karta.StateMachines
{
    public class DumbStateMachine<TState, TEvent> : IStateMachine<TState, TEvent> where TState : IState<TEvent>
    {
        public DumbStateMachine(TState initialState)
        {
            currentState = initialState;
        }

        public TState CurrentState
        {
            get { return currentState; }
        }

        public void FireEvent(TEvent @event)
        {
            var nextState = (TState) currentState.ProcessEventAndReturnNextStateIfAny(@event);
            if (nextState != null)
            {
                currentState = nextState;
            }
        }

        private TState currentState;
    }
}
