/*
 * Paints one web map layer's tiles. It asks the layer's tile manager for the tiles covering the
 * current projection, keeps those with a loaded bitmap, and gives each one's view rectangle to the
 * painter with the layer's opacity and background flag. Nothing is drawn unless coordinates are
 * SRID 4326 and the map is SRID 3857.
 */
using System;
using System.Collections.Generic;
using Valtenor.Cartography;
using Valtenor.Cartography.AutoLabelPlacement;
using Karta.Painting;


namespace Karta.DataSources.WebMaps {
	public class WebMapElement : IPaintableMapElement {
		private readonly WebMapLayer ownerLayer;
		private readonly IWebMapTilesManager tilesManager;


		public WebMapElement(WebMapLayer ownerLayer, IWebMapTilesManager tilesManager) {
			this.ownerLayer = ownerLayer;
			this.tilesManager = tilesManager;
		}

		public int OwnerLayerId {
			get { return ownerLayer.LayerId; }
		}

		public void Paint(IMapRenderingContext context) {
			if (context.MapProjection.CoordinateSrid != 4326 || context.MapProjection.MapSrid != 3857) {
				return;
			}

			const MapRenderingOptions ignoreIfBackgroundAndFast = MapRenderingOptions.HighSpeed;
			// In high-speed rendering, a transparent provider's tiles are skipped entirely.
			bool skipForBackground = (context.MapRenderingSettings.Options & ignoreIfBackgroundAndFast) != 0;
			bool isBackground = tilesManager.WebMapProvider.IsTransparent;
			if (skipForBackground && isBackground) {
				return;
			}
			
			// Only interactive rendering lets the manager fetch tiles from the web.
			bool fetchTilesFromTheWeb = (context.MapRenderingSettings.Options & MapRenderingOptions.Interactive) != 0 ;


			IList<CachedWebMapTile> tiles = tilesManager.FetchTiles(context.MapProjection, fetchTilesFromTheWeb);

			var placements = new Painting.TilePlacements(tiles.Count);
			placements.Intensity = ownerLayer.Opacity;
			placements.DrawInBackground = ownerLayer.DrawInBackground;
			foreach (var tile in tiles) {
				if (tile.NativeBitmap != null) {
					var tilePlacement = new Karta.Painting.TilePlacement(tile, TilingHelper.GetTileViewRectangle(tile, context.MapProjection));
					placements.AddTile(tilePlacement);
				}
			}

			// When no tile is ready, no group is begun and nothing is drawn.
			if (placements.Tiles.Count == 0) {
				return;
			}

			context.Painter.BeginGroup("tiles", new PaintStyling());
			context.Painter.DrawImageTiles(placements);
		}

		public void CollectLabels(LabelPlacementProblem labels, IMapRenderingContext context) {
		}

		public void PaintLabels(LabelPlacementSolution labels, IMapRenderingContext context) {
		}


		public IPaintableMapElement CloneElementForRendering() {
			throw new NotSupportedException();
		}
	}
}
