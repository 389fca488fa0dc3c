/*
 * Scripting parameter holding an optional mouse position with no fallback, so fetching while unset
 * returns null.
 */
using System;
using Valtenor.Common.Commands;

namespace Karta.Scripting.Parameters
{
	public class MousePositionScriptingParameter : IScriptingParameter
	{
		public event EventHandler Updated;

		public System.Type BoundToArgumentType
		{
			get { return typeof(MapControlling.MousePosition); }
		}

		public string HumanReadableDescription
		{
			get { return "mouse position"; }
		}

		public bool IsExplicitlySet
		{
			get { return currentValue != null; }
		}

		public object FetchValue()
		{
			if (currentValue != null)
			{
				return currentValue;
			}

			return null;
		}

		public void SetValue(object value)
		{
			currentValue = (MapControlling.MousePosition?)value;
			RaiseUpdatedEvent(currentValue, EventArgs.Empty);
		}

		public void ResetValue()
		{
			currentValue = null;
			RaiseUpdatedEvent(currentValue, EventArgs.Empty);
		}

		/// <summary>
		/// The sender given to Updated is the boxed current position, or null after a reset, not
		/// this parameter. No message is posted to the event aggregator.
		/// </summary>
		private void RaiseUpdatedEvent(object sender, EventArgs eventArgs)
		{
			if (Updated != null)
			{
				Updated(sender, eventArgs);
			}
		}

		private MapControlling.MousePosition? currentValue;
	}
}
