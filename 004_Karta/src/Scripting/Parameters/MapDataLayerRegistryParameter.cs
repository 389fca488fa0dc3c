/*
 * Scripting parameter holding an optional integer index with no bound argument type. SetValue
 * accepts a boxed int or null; any other type throws InvalidCastException from the cast.
 */
using System;
using Valtenor.Common.Commands;

namespace Karta.Scripting.Parameters
{
	public class MapDataLayerRegistryParameter : IMapDataLayerRegistryParameter
	{
		public  Type BoundToArgumentType
		{
			get { return null; }
		}

		public string HumanReadableDescription
		{
			get { return "map source index"; }
		}

		public bool IsExplicitlySet
		{
			get { return currentValue != null; }
		}

		public object FetchValue()
		{
			return currentValue;
		}

		public void SetValue(object value)
		{
			currentValue = (int?)value;
		}

		public void ResetValue()
		{
			currentValue = null;
		}

		private int? currentValue;
	}
}
