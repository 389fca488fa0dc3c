/*
 * Fills a cached tile's bitmap from a file on disk when one exists and is fresh enough, and
 * downloads it otherwise. Freshness compares the file's last write time with the provider's
 * caching interval. Offline mode turns off both the age check and any download, so an offline tile
 * uses whatever file exists. The result is recorded in CacheStatus. It is CachedInMemory on
 * success. It is Unavailable when the file is missing offline, when the download fails with an
 * argument or web exception, or when loading the file throws.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using Valtenor.Common.FileSystem;
using Valtenor.Common.Misc;
using Valtenor.Common.Props;
using Valtenor.Common.Web;
using Valtenor.Rasters;
using Karta.Painting;
using log4net;


namespace Karta.DataSources.WebMaps {
	public class DefaultWebMapTileFetcher : IWebMapTileFetcher {
		private static readonly ILog log = LogManager.GetLogger(typeof (DefaultWebMapTileFetcher));
		private readonly IWebClientFactory webClientFactory;
		private readonly IBitmapManager bitmapManager;
		private readonly IFileSystem fileSystem;
		private readonly ITimeService timeService;
		private readonly IUserSettings userSettings;


		public DefaultWebMapTileFetcher(IWebClientFactory webClientFactory, IBitmapManager bitmapManager, IFileSystem fileSystem,
		                                ITimeService timeService, IUserSettings userSettings) {
			this.webClientFactory = webClientFactory;
			this.bitmapManager = bitmapManager;
			this.fileSystem = fileSystem;
			this.timeService = timeService;
			this.userSettings = userSettings;
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public void FetchTile(CachedWebMapTile tile, bool saveOnDisk) {
			if (log.IsDebugEnabled) {
				log.DebugFormat(CultureInfo.InvariantCulture, "FetchTile({0}) - started.", tile);
			}

			bool tileExistsAndParamsGood = fileSystem.DoesFileExist(tile.FileName);
			bool dirtyCache = false;

			if (tileExistsAndParamsGood) {
				IFileInformation fileInfo = fileSystem.GetFileInformation(tile.FileName);
				tile.TileCreationTime = fileInfo.LastWriteTime;

				if (!tile.WebMapProvider.OfflineMode) {
					// With a seven-day caching interval, a file written ten days before the
					// current time is marked dirty and downloaded again.
					if (timeService.CurrentTime - tile.TileCreationTime > tile.WebMapProvider.TileCachingInterval) {
						if (log.IsDebugEnabled) {
							log.DebugFormat(CultureInfo.InvariantCulture, "FetchTile({0}) - the tile is too old, it must be updated.", tile);
						}
						dirtyCache = true;
					}
				}
			}

			if ((!tileExistsAndParamsGood || dirtyCache) && !tile.WebMapProvider.OfflineMode) {
				if (log.IsDebugEnabled) {
					log.DebugFormat(CultureInfo.InvariantCulture, "FetchTile({0}) - the tile must be downloaded.", tile);
				}

				try {
					// A positive throttling value pauses before each request to the provider.
					if (tile.WebMapProvider.ThrottlingInMilliseconds > 0) {
						timeService.Wait(TimeSpan.FromMilliseconds(tile.WebMapProvider.ThrottlingInMilliseconds));
					}

					using (var webClient = new FactoryLease<IWebClient>(webClientFactory.CreateWebClient(), webClientFactory)) {
						// The timeout comes from the user setting webmap.download-timeout, or 60
						// seconds when it is unset.
						var timeoutSeconds = userSettings.Get2<int>("webmap.download-timeout", 60);
						var tileUri = new Uri(tile.GetTileImageSourceUrl());
						var timeout = TimeSpan.FromSeconds(timeoutSeconds);
						if (saveOnDisk) {
							webClient.Obj.DownloadFile(tileUri, timeout, tile.FileName);
							tileExistsAndParamsGood = true;
						} else {
							// Without saveOnDisk, the response stream goes straight into the
							// tile's bitmap, and the method returns here without the disk load
							// below.
							webClient.Obj.DownloadData(tileUri, timeout, s => bitmapManager.BitmapFileLoader.LoadFromStream(tile, s));
							tile.CacheStatus = WebMapTileCacheStatus.CachedInMemory;
							return;
						}
					}
				} catch (ArgumentException ex) {
					tile.CacheStatus = WebMapTileCacheStatus.Unavailable;
					if (log.IsDebugEnabled) {
						log.DebugFormat(CultureInfo.InvariantCulture, "Tile {0} could not be downloaded, exception: {1}", tile, ex);
					}
					return;
				} catch (System.Net.WebException ex) {
					tile.CacheStatus = WebMapTileCacheStatus.Unavailable;
					if (log.IsDebugEnabled) {
						log.DebugFormat(CultureInfo.InvariantCulture, "Tile {0} could not be downloaded, exception: {1}", tile, ex);
					}
					return;
				}

				if (log.IsDebugEnabled) {
					log.DebugFormat(CultureInfo.InvariantCulture, "FetchTile({0}) - downloaded to the disk.", tile);
				}
				// Once the load below succeeds, this time is replaced by the file's last write
				// time.
				tile.TileCreationTime = DateTime.Now;
			}

			if (tileExistsAndParamsGood) {
				if (log.IsDebugEnabled) {
					log.DebugFormat(CultureInfo.InvariantCulture, "FetchTile({0}) - loading it from the disk.", tile);
				}
				try {
					var bitmap = bitmapManager.BitmapFileLoader.Load(tile.FileName);
					tile.ReplaceBitmap(bitmap);
					tile.TileCreationTime = File.GetLastWriteTime(tile.FileName);
				} catch (Exception) {
					tile.CacheStatus = WebMapTileCacheStatus.Unavailable;
					return;
				}
			} else {
				tile.CacheStatus = WebMapTileCacheStatus.Unavailable;
				return;
			}
			tile.CacheStatus = WebMapTileCacheStatus.CachedInMemory;
		}
	}
}
