/*
 * Describes what an event leads to: a destination state, an action, or both, and whether a
 * destination was given.
 */
using System;

namespace Karta.StateMachines
{
	public class StateTransition<TState, TArgs>
	{
		private readonly TState destinationState;
		private readonly Action<TArgs> transitionAction;
		/// <summary>
		/// Needed because a default TState, such as null or 0, may itself be a real destination, so
		/// it cannot mark an action-only transition.
		/// </summary>
		private bool destinationStateSet;

		public StateTransition(TState destinationState)
		{
			this.destinationState = destinationState;
			this.destinationStateSet = true;
		}

		public StateTransition(Action<TArgs> transitionAction)
		{
			this.transitionAction = transitionAction;
		}

		public StateTransition(TState destinationState, Action<TArgs> transitionAction)
		{
			this.destinationState = destinationState;
			this.destinationStateSet = true;
			this.transitionAction = transitionAction;
		}

		public TState DestinationState
		{
			get { return this.destinationState; }
		}

		public bool IsDestinationStateSet
		{
			get { return destinationStateSet; }
		}

		public Action<TArgs> TransitionAction
		{
			get { return this.transitionAction; }
		}
	}
}
