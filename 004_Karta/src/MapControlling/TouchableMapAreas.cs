/*
 * Holds the registered control areas with the newest first and answers hit and element queries
 * over them. Because List.Find returns the first match, an area registered later wins over earlier
 * ones that overlap it. Reset drops every area.
 */
using System.Collections.Generic;
using Karta.MapControlling;

namespace Karta.MapControlling
{
	/// <summary>
	/// Keeps references to all control areas, ordering them by registration
	/// order, descending.
	/// </summary>
	public class TouchableMapAreas : ITouchableMapAreas
	{
		List<ITouchableMapElementControlArea> areas = new List<ITouchableMapElementControlArea>();

		public int AreasCount
		{
			get { return this.areas.Count; }
		}

		public void RegisterControlArea(ITouchableMapElementControlArea controlArea)
		{
			// Inserting at the front puts the newest area first, where Find checks before older
			// ones.
			this.areas.Insert(0, controlArea);
		}

		public ITouchableMapElementControlArea FindControlAreaForPoint(TouchableMapElementControlAreaOptions areaFilter, int x, int y)
		{
			return this.areas.Find(
				delegate(ITouchableMapElementControlArea a)
				{
					// An area passes the filter if it shares any option flag with it; a zero
					// filter matches no area.
					return ((a.Options & areaFilter) != 0) && a.IsInside(x, y);
				});
		}

		public ITouchableMapElementControlArea FindControlAreaForElementAndPoint(ITouchableMapElement mapElement, TouchableMapElementControlAreaOptions areaFilter, int x, int y)
		{
			return this.areas.Find(
				delegate(ITouchableMapElementControlArea a)
				{
					return (a.MapElement == mapElement) &&
						((a.Options & areaFilter) != 0) && a.IsInside(x, y);
				});
		}

		public IList<ITouchableMapElementControlArea> FindControlAreasForElement(ITouchableMapElement mapElement, TouchableMapElementControlAreaOptions areaFilter)
		{
			// The result keeps the newest-first order and is empty when nothing matches.
			return this.areas.FindAll(
				delegate(ITouchableMapElementControlArea a)
				{
					return ((a.Options & areaFilter) != 0) && a.MapElement == mapElement;
				});
		}

		public void Reset()
		{
			this.areas.Clear();
		}
	}
}
