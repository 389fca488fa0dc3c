/*
 * Keeps an in-memory index of cached web map tiles by key, with every public member locking on the
 * instance. Adding a tile may evict the least recently used tiles while the count exceeds the
 * "webmap.max-loaded-tiles" setting (default 200). Eviction never removes a tile used within the
 * last two minutes, so the count can stay above the limit. Lookups touch found tiles, and removal
 * disposes them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Valtenor.Common.Misc;
using Valtenor.Common.Props;
using log4net;

namespace Karta.DataSources.WebMaps
{
	public class WebMapTilesCacheIndex : IWebMapTilesCacheIndex, IDisposable
	{
		private static readonly ILog log = LogManager.GetLogger( MethodBase.GetCurrentMethod().DeclaringType );

		private readonly Dictionary<string, CachedWebMapTile> indexedTiles = new Dictionary<string, CachedWebMapTile>();
		private readonly IUserSettings userSettings;
		private readonly ITimeService timeService;

		private TimeSpan minCachingPeriod = TimeSpan.FromMinutes( 2 );
		private bool disposed;


		public WebMapTilesCacheIndex( IUserSettings userSettings, ITimeService timeService )
		{
			this.userSettings = userSettings;
			this.timeService = timeService;
		}

		public int CachedTilesCount { get { return indexedTiles.Count; } }

		public void AddTile( CachedWebMapTile tile )
		{
			lock( this )
			{
				if( log.IsDebugEnabled )
				{
					log.DebugFormat( "Adding tile {0} (status {1}), {2} tiles before", tile, tile.CacheStatus, indexedTiles.Count );
				}

				// Dictionary.Add throws on a duplicate key, so re-adding an indexed key fails
				// before the touch or eviction.
				indexedTiles.Add( tile.Key, tile );
				tile.Touch();

				RemoveExcessTiles();
			}
		}

		public void Clear()
		{
			lock( this )
			{
				// Keys are copied first because RemoveTile changes the dictionary during the loop.
				foreach( string tileKey in new List<string>( indexedTiles.Keys ) )
				{
					RemoveTile( tileKey );
				}
			}
		}

		public bool ContainsTile( string tileKey )
		{
			lock( this )
			{
				return indexedTiles.ContainsKey( tileKey );
			}
		}

		public CachedWebMapTile FindTile( string tileKey )
		{
			lock( this )
			{
				if( indexedTiles.ContainsKey( tileKey ) )
				{
					CachedWebMapTile tile = indexedTiles[ tileKey ];
					tile.Touch();
					return tile;
				}
			}

			// Null means the key is not indexed.
			return null;
		}

		public void RemoveTile( string tileKey )
		{
			lock( this )
			{
				if( indexedTiles.ContainsKey( tileKey ) )
				{
					CachedWebMapTile removedTile = indexedTiles[ tileKey ];
					indexedTiles.Remove( tileKey );

					if( log.IsDebugEnabled )
					{
						log.DebugFormat( "Removed tile {0} (status {1}), now has {2} tiles", removedTile, removedTile.CacheStatus, indexedTiles.Count );
					}

					// Clear and eviction both dispose tiles through this path.
					removedTile.Dispose();
				}
			}
		}

		public void Dispose()
		{
			Dispose( true );
			GC.SuppressFinalize( this );
		}

		protected virtual void Dispose( bool disposing )
		{
			if( !disposed )
			{
				if( disposing )
				{
					// Tiles are only cleared on an explicit Dispose call.
					Clear();
				}

				disposed = true;
			}
		}


		private void RemoveExcessTiles()
		{
			// The limit is read on each add, so a changed setting takes effect on the next
			// AddTile.
			int maxLoadedTiles = userSettings.Get2<int>( "webmap.max-loaded-tiles", 200 );

			while( indexedTiles.Count > maxLoadedTiles )
			{
				CachedWebMapTile cachedTile = FindTileWithOldestUsage();

				// With a limit of 200 and 201 tiles, if the oldest was used 90 seconds ago the
				// loop stops and 201 remain.
				if( cachedTile == null || ( timeService.CurrentTime - cachedTile.TileLastUsageTime ) <= minCachingPeriod )
				{
					break;
				}

				RemoveTile( cachedTile.Key );
			}
		}

		private CachedWebMapTile FindTileWithOldestUsage()
		{
			DateTime minTime = DateTime.MaxValue;
			CachedWebMapTile cachedTile = null;

			foreach( CachedWebMapTile tile in indexedTiles.Values )
			{
				// The strict comparison keeps the first tile found on equal times.
				if( tile.TileLastUsageTime < minTime )
				{
					minTime = tile.TileLastUsageTime;
					cachedTile = tile;
				}
			}

			return cachedTile;
		}
	}
}
