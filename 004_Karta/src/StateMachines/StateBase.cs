/*
 * Base for event-driven states: Enter and Leave do nothing by default,
 * ProcessEventAndReturnNextStateIfAny throws NotSupportedException unless overridden, and
 * MoveToState runs Leave before the next Enter.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Karta.StateMachines
{
	public abstract class StateBase<TEvent> : IState<TEvent>
	{
		public virtual void Enter(TEvent @event)
		{
			
		}

		public virtual IState<TEvent> ProcessEventAndReturnNextStateIfAny(TEvent @event)
		{
			throw new NotSupportedException();
		}

		protected IState<TEvent> MoveToState(IState<TEvent> nextState, TEvent @event)
		{
			Leave();

			nextState.Enter(@event);

			return nextState;
		}

		protected virtual void Leave() 
		{
			
		}
	}
}
