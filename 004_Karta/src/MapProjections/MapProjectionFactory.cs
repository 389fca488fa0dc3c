/*
 * Maps SRID integers to projection components that it resolves from an IChest container, and
 * returns them to the container through Destroy.
 */
using Valtenor.Common.Misc;
using Valtenor.MapProjections;
using Karta.GeoVis;
using Karta.MapProjections.Epsg3787;
using Karta.MapProjections.Osgb1936;
using Karta.MapProjections.WebMercator;
using TreasureChest;

namespace Karta.MapProjections
{
	public class MapProjectionFactory : IMapProjectionFactory, IFactory
	{
		private readonly IChest chest;

		public MapProjectionFactory(IChest chest)
		{
			this.chest = chest;
		}

		public IMapProjectionSystem CreateProjection(int srid)
		{
			// Each supported SRID fetches a concrete projection type from the chest and casts its
			// Instance to IMapProjectionSystem.
			switch (srid)
			{
				case 3857:
					return (IMapProjectionSystem)chest.Fetch(typeof (WebMercatorProjection)).Instance;
				case 3794:
					return (IMapProjectionSystem)chest.Fetch(typeof(Epsg3787Projection)).Instance;
				case 27700:
					return (IMapProjectionSystem)chest.Fetch(typeof(Osgb1936Projection)).Instance;
				case 200001:
					return (IMapProjectionSystem)chest.Fetch(typeof(GeometricProjection)).Instance;
				case 200000:
					return (IMapProjectionSystem)chest.Fetch(typeof(IdentityProjection)).Instance;
			}

			// Any SRID that has no case throws NotSupportedException.
			throw new System.NotSupportedException();
		}

		/// <summary>
		/// Hands a component obtained from CreateProjection back to the chest that supplied it.
		/// </summary>
		public void Destroy(object component)
		{
			chest.Return(component);
		}
	}
}
