/*
 * Pairs a controller event with a target state, a transition action taking EventArgs, or both.
 * Whatever a constructor does not receive keeps its default value. After construction, the three
 * getters are the only access.
 */
using System;
namespace Karta.MapControlling
{
	public class MapControllerStateEventRegistration
	{
		private MapControllerEvent causingEvent;
		private MapControllerState toState;
		private Action<EventArgs> transitionAction;
		
		public MapControllerStateEventRegistration(MapControllerEvent causingEvent, MapControllerState toState)
		{
			this.causingEvent = causingEvent;
			this.toState = toState;
		}
		
		public MapControllerStateEventRegistration(MapControllerEvent causingEvent, Action<EventArgs> transitionAction)
		{
			this.causingEvent = causingEvent;
			this.transitionAction = transitionAction;
		}
		
		/// <summary>
		/// Chains to the event-and-action constructor first, so only the target state is left to
		/// assign here.
		/// </summary>
		public MapControllerStateEventRegistration(MapControllerEvent causingEvent, MapControllerState toState, Action<EventArgs> transitionAction) : this(causingEvent, transitionAction)
		{
			this.toState = toState;
		}
		
		public MapControllerEvent CausingEvent {
			get {
				return this.causingEvent;
			}
		}
		
		public MapControllerState ToState {
			get {
				return this.toState;
			}
		}
		
		public Action<EventArgs> TransitionAction {
			get {
				return this.transitionAction;
			}
		}
	}
}
