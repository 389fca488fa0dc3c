/*
 * Holds the main map set through AssignMainMap; reading MainMap before a map is assigned, or after
 * null is assigned, throws InvalidOperationException.
 */
using System;

namespace Karta.MapControlling
{
	public class MainMapContext : IMainMapContext
	{
		private IMap mainMap;

		public bool IsMainMapAssigned
		{
			get { return mainMap != null; }
		}

		public IMap MainMap
		{
			get
			{
				if (!IsMainMapAssigned)
				{
					throw new InvalidOperationException("Main map has not yet been assigned.");
				}
				return mainMap;
			}
		}

		public void AssignMainMap(IMap map)
		{
			mainMap = map;
		}
	}
}
