/*
 * Fluent builder and lookup for one state's reactions to events. The per-event table maps each
 * event to a transition, and the builder methods add entries and return the same table so calls
 * can be chained. Entering, leaving and catch-all event actions are stored beside the table and
 * exposed through getters. Readers use FindTransitionIfAny to check for a transition.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Karta.StateMachines
{
	[SuppressMessage("Microsoft.Design", "CA1005:AvoidExcessiveParametersOnGenericTypes")]
	public class StateTransitionTable<TState, TEvent, TArgs>
	{
		private Action<TArgs> whenEnteringAction;
		private Action<TArgs> whenLeavingAction;
		private Predicate<TEvent> whenEventsFilter;
		private Action<TEvent, TArgs> whenEventsAction;
		/// <summary>
		/// Holds at most one transition per event; adding a second one for the same event throws
		/// ArgumentException from Dictionary.Add.
		/// </summary>
		private readonly Dictionary<TEvent, StateTransition<TState, TArgs>> table = 
			new Dictionary<TEvent, StateTransition<TState, TArgs>>();

		public Action<TArgs> WhenEnteringAction
		{
			get { return whenEnteringAction; }
		}

		public Action<TArgs> WhenLeavingAction
		{
			get { return whenLeavingAction; }
		}

		public Predicate<TEvent> WhenEventsFilter
		{
			get { return whenEventsFilter; }
		}

		public Action<TEvent, TArgs> WhenEventsAction {
			get { return whenEventsAction; }
		}

		/// <summary>
		/// Returns null when the event has no entry, so the caller can try the catch-all filter and
		/// action instead.
		/// </summary>
		public StateTransition<TState, TArgs> FindTransitionIfAny(TEvent @event)
		{
			if (this.table.ContainsKey(@event))
			{
				return this.table[@event];
			}

			return null;
		}

		/// <summary>
		/// Can be set once; a second call with an action already stored throws
		/// InvalidOperationException.
		/// </summary>
		public StateTransitionTable<TState, TEvent, TArgs> WhenEventsDo(Predicate<TEvent> eventFilter, Action<TEvent,TArgs> action)
		{
			if (this.whenEventsAction != null)
			{
				throw new InvalidOperationException(
					"WhenEventsDo was already specified for this event. You can only specify it once.");
			}

			this.whenEventsFilter = eventFilter;
			this.whenEventsAction = action;

			return this;
		}

		/// <summary>
		/// Unlike WhenEventsDo, calling this again replaces the earlier action without an error,
		/// and WhenLeavingDo behaves the same way.
		/// </summary>
		public StateTransitionTable<TState, TEvent, TArgs> WhenEnteringDo(Action<TArgs> action)
		{
			this.whenEnteringAction = action;

			return this;
		}

		public StateTransitionTable<TState, TEvent, TArgs> WhenEventDo(TEvent @event, Action<TArgs> action)
		{
			this.table.Add(@event, new StateTransition<TState, TArgs>(action));

			return this;
		}

		public StateTransitionTable<TState, TEvent, TArgs> WhenEventChangeState(TEvent @event, TState toState)
		{
			this.table.Add(@event, new StateTransition<TState, TArgs>(toState));

			return this;
		}

		public StateTransitionTable<TState, TEvent, TArgs> WhenEventDoAndChangeState(TEvent @event, Action<TArgs> action, TState toState)
		{
			this.table.Add(@event, new StateTransition<TState, TArgs>(toState, action));

			return this;
		}

		/// <summary>
		/// Builds the same transition as WhenEventDoAndChangeState and differs only in argument
		/// order.
		/// </summary>
		public StateTransitionTable<TState, TEvent, TArgs> WhenEventChangeState(TEvent @event, TState toState, Action<TArgs> action)
		{
			this.table.Add(@event, new StateTransition<TState, TArgs>(toState, action));

			return this;
		}

		public StateTransitionTable<TState, TEvent, TArgs> WhenLeavingDo(Action<TArgs> action)
		{
			this.whenLeavingAction = action;

			return this;
		}
	}
}
