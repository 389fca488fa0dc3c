/*
 * Scripting parameter holding printing bounds that stays subscribed to the current bounds'
 * PrintingBoundsChanged event, so edits to that object re-raise Updated and post an updated
 * message. Replacing the value moves the subscription to the new object and posts a replaced
 * message carrying both objects. Resetting detaches it and posts a deleted message with the old
 * object. An unset parameter fetches null.
 */
using System;
using Valtenor.Common.Commands;
using Valtenor.Common.Events;
using Valtenor.MapProjections;
using Deska.EventHandling;

namespace Karta.Scripting.Parameters
{
	public class PrintingBoundsScriptingParameter : IScriptingParameter
	{
		public virtual event EventHandler Updated;

		public System.Type BoundToArgumentType
		{
			get { return typeof(IPrintingBounds); }
		}

		public string HumanReadableDescription
		{
			get { return "printing bounds"; }
		}

		public bool IsExplicitlySet
		{
			get { return currentValue != null; }
		}

		public IPrintingBounds FetchPrintingBounds()
		{
			return (IPrintingBounds)FetchValue();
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
			IPrintingBounds oldValue = currentValue;
			if (currentValue != null)
			{
				currentValue.PrintingBoundsChanged -= RaiseUpdatedEvent;
			}
			currentValue = (IPrintingBounds)value;
			// The value must not be null: the cast lets null through, this subscription then
			// throws, and by then the old object is already detached. ResetValue is the way to
			// clear the value.
			currentValue.PrintingBoundsChanged += RaiseUpdatedEvent;
			RaiseReplacedEvent(oldValue, currentValue, EventArgs.Empty);
		}

		public void ResetValue()
		{
			IPrintingBounds oldValue = currentValue;
			if (currentValue != null)
			{
				currentValue.PrintingBoundsChanged -= RaiseUpdatedEvent;
			}
			currentValue = null;
			RaiseDeletedEvent(oldValue, EventArgs.Empty);
		}

		private void RaiseUpdatedEvent(object newValue, EventArgs eventArgs)
		{
			if (Updated != null)
			{
				Updated(newValue, eventArgs);
			}
			EventAggregator.SendMessage(new ObjectUpdatedEvent(newValue));
		}

		private void RaiseReplacedEvent(IPrintingBounds oldValue, IPrintingBounds newValue, EventArgs eventArgs)
		{
			if (Updated != null)
			{
				Updated(newValue, eventArgs);
			}
			EventAggregator.SendMessage(new ObjectReplacedEvent(oldValue, newValue));
		}

		private void RaiseDeletedEvent(IPrintingBounds oldValue, EventArgs eventArgs)
		{
			if (Updated != null)
			{
				Updated(null, eventArgs);
			}
			EventAggregator.SendMessage(new ObjectDeletedEvent(oldValue));
		}

		private IPrintingBounds currentValue;
	}
}
