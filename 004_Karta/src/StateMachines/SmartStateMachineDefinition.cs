/*
 * Holds per-state transition tables keyed by state, creating each table on first request. ForState
 * returns the same table on repeated calls for a state, so configuration can be added to it step
 * by step. The dictionary itself is exposed and read directly by the machine.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Karta.StateMachines
{
    [SuppressMessage("Microsoft.Design", "CA1005:AvoidExcessiveParametersOnGenericTypes")]
    public class SmartStateMachineDefinition<TState, TEvent, TArgs>
    {
        public Dictionary<TState, StateTransitionTable<TState, TEvent, TArgs>> Transitions
        {
            get
            {
                return transitions;
            }
        }

        public StateTransitionTable<TState, TEvent, TArgs> ForState(TState state)
        {
            if (!transitions.ContainsKey(state))
            {
                transitions.Add(state, new StateTransitionTable<TState, TEvent, TArgs>());
            }
            return transitions[state];
        }

        private Dictionary<TState, StateTransitionTable<TState, TEvent, TArgs>> transitions =
            new Dictionary<TState, StateTransitionTable<TState, TEvent, TArgs>>();
    }
}
