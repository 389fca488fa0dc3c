/*
 * Scripting parameter holding geometry bounds. When unset, it falls back to the clipping bounds of
 * the main map's projection, read fresh on every fetch. Setting fires Updated and posts an updated
 * message to the event aggregator; resetting fires Updated and posts a deleted message; both
 * messages name this parameter.
 */
using System;
using Valtenor.Common.Commands;
using Valtenor.Common.Events;
using Valtenor.Geometry;
using Deska.EventHandling;
using Karta.MapControlling;

namespace Karta.Scripting.Parameters
{
	public class GeometryBoundsScriptingParameter : IScriptingParameter
	{
		public GeometryBoundsScriptingParameter(IMainMapContext mainMapContext)
		{
			this.mainMapContext = mainMapContext;
		}

		public virtual event EventHandler Updated;

		public System.Type BoundToArgumentType
		{
			get { return typeof(IGeometryBounds); }
		}

		public string HumanReadableDescription
		{
			get { return "geometry bounds"; }
		}

		public bool IsExplicitlySet
		{
			get { return currentValue != null; }
		}

		public IGeometryBounds FetchGeometryBounds()
		{
			return (IGeometryBounds)FetchValue();
		}

		public object FetchValue()
		{
			if (currentValue != null)
			{
				return currentValue;
			}

			return mainMapContext.MainMap.MapProjection.GetMapClippingBounds();
		}

		public void SetValue(object value)
		{
			currentValue = (IGeometryBounds)value;
			RaiseUpdatedEvent(EventArgs.Empty);
		}

		public void ResetValue()
		{
			currentValue = null;
			RaiseDeletedEvent(EventArgs.Empty);
		}

		private void RaiseUpdatedEvent(EventArgs eventArgs)
		{
			if (Updated != null)
			{
				Updated(this, eventArgs);
			}
			EventAggregator.SendMessage(new ObjectUpdatedEvent(this));
		}

		private void RaiseDeletedEvent(EventArgs eventArgs)
		{
			if (Updated != null)
			{
				// The deleted notification passes a null sender, so Updated handlers cannot rely
				// on sender here.
				Updated(null, eventArgs);
			}
			EventAggregator.SendMessage(new ObjectDeletedEvent(this));
		}

		private IGeometryBounds currentValue;
		private readonly IMainMapContext mainMapContext;
	}
}
