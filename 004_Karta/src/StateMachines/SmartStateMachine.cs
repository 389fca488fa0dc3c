/*
 * Runs a table-driven state machine in which each state's table in the shared definition supplies
 * entering, leaving and per-event actions plus transitions, and every action receives the same
 * args object. An event first runs the current state's event action if its filter accepts the
 * event, then looks up a transition. A transition with a destination runs the leaving action, then
 * the transition action, then enters the new state and runs its entering action. A transition
 * without a destination only runs its transition action. States with no table ignore events.
 */
using System.Diagnostics.CodeAnalysis;

namespace Karta.StateMachines
{
    [SuppressMessage("Microsoft.Design", "CA1005:AvoidExcessiveParametersOnGenericTypes")]
    public class SmartStateMachine<TState, TEvent, TArgs> : IStateMachine<TState, TEvent>
        where TArgs:class
    {
        /// <summary>
        /// The initial state's entering action runs during construction, so the definition and args
        /// must be ready before the machine is created.
        /// </summary>
        public SmartStateMachine(SmartStateMachineDefinition<TState, TEvent, TArgs> definition, TState initialState, TArgs args)
        {
            def = definition;
            this.args = args;
            SetCurrentState(initialState);
        }

        public TState CurrentState
        {
            get { return currentState; }
        }

        /// <summary>
        /// The event action runs whether or not a transition follows. The transition lookup happens
        /// after it, against the current state.
        /// </summary>
        public void FireEvent(TEvent @event)
        {
            if (def.Transitions.ContainsKey(currentState))
            {
                var table = def.Transitions[currentState];
                if (table.WhenEventsAction != null && table.WhenEventsFilter((TEvent) @event))
                {
                    table.WhenEventsAction((TEvent) @event, args);
                }
            }
            var transition = FindTransitionIfAny(@event);
            if (transition != null)
            {
                PerformTransition(transition);
            }
        }

        /// <summary>
        /// Example: in state A with a transition to B, the order is A's leaving action, the
        /// transition action, then B's entering action. A transition whose destination is A itself
        /// still leaves and re-enters A.
        /// </summary>
        private void PerformTransition(StateTransition<TState, TArgs> transition)
        {
            if (transition.IsDestinationStateSet)
            {
                ExecuteLeavingActionIfAny();
            }
            if (transition.TransitionAction != null)
            {
                transition.TransitionAction(args);
            }
            if (transition.IsDestinationStateSet)
            {
                SetCurrentState(transition.DestinationState);
            }
        }

        private void SetCurrentState(TState state)
        {
            currentState = state;
            ExecuteEnteringActionIfAny();
        }

        private void ExecuteEnteringActionIfAny()
        {
            if (def.Transitions.ContainsKey(currentState))
            {
                StateTransitionTable<TState, TEvent, TArgs> table = def.Transitions[currentState];
                if (table.WhenEnteringAction != null)
                {
                    table.WhenEnteringAction(args);
                }
            }
        }

        private void ExecuteLeavingActionIfAny()
        {
            if (def.Transitions.ContainsKey(currentState))
            {
                StateTransitionTable<TState, TEvent, TArgs> table = def.Transitions[currentState];
                if (table.WhenLeavingAction != null)
                {
                    table.WhenLeavingAction(args);
                }
            }
        }

        /// <summary>
        /// Returns null when the current state has no table or when its table finds no match for
        /// the event.
        /// </summary>
        private StateTransition<TState, TArgs> FindTransitionIfAny(TEvent @event)
        {
            if (def.Transitions.ContainsKey(currentState))
            {
                return def.Transitions[currentState].FindTransitionIfAny(@event);
            }
            return null;
        }

        private SmartStateMachineDefinition<TState, TEvent, TArgs> def;
        private TState currentState;
        private readonly TArgs args;
    }
}
