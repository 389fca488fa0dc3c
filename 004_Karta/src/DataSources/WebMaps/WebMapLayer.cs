/*
 * Map layer that shows tiles from one web map provider. The factory makes the tile manager only
 * when painting slots are registered. The manager is shut down and destroyed whenever the provider
 * changes or the layer is disposed, so the next registration builds a fresh one. The background
 * flag sets the painting priority and whether labels get a priority of their own.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Media.Animation;
using Valtenor.Cartography;
using Valtenor.Geometry;
using Valtenor.Rasters;
using Karta.Painting;


namespace Karta.DataSources.WebMaps {
	public sealed class WebMapLayer : MapDataLayerBase{
		private IWebMapTilesManager tilesManager;
		private readonly IWebMapTilesManagerFactory tilesManagerFactory;
		private IWebMapProvider webMapProvider;
		private bool drawInBackground = true;
		private double opacity = 1.0;


		public WebMapLayer(IWebMapProvider webMapProvider, IWebMapTilesManagerFactory tilesManagerFactory) {
			this.tilesManagerFactory = tilesManagerFactory;
			// Opaque providers default to background drawing, and transparent ones default to
			// overlay.
			this.drawInBackground = !webMapProvider.IsTransparent;

			AssignNewWebMapProvider(webMapProvider);

			AttributionText = webMapProvider.AttributionText;
		}

		public override BoundingBox BoundingBox {
			get { return new BoundingBox(4326); }
		}

		public override string Description {
			get {
				return "Web map";
			}
		}

		public bool DrawInBackground {
			get { return drawInBackground; }
			set { drawInBackground = value; }
		}

		public override bool IsReloadable {
			get { return false; }
		}

		public override bool IsSystem {
			get { return false; }
		}

		public override bool UsesWeb {
			get { return true; }
		}

		public double Opacity {
			get { return opacity; }
			set { opacity = value; }
		}
		

		public void AssignNewWebMapProvider(IWebMapProvider webMapProvider) {
			DisposeOfAnyOldTilesManager();

			this.webMapProvider = webMapProvider;
			// the manager is created when the painting slots are registered
		}


		public override IMapDataLayer CloneLayer() {
			// The clone builds its own tile manager lazily and shares only the provider and
			// factory with this layer.
			WebMapLayer web = new WebMapLayer(webMapProvider, tilesManagerFactory);
			CopyToClone(web);
			web.drawInBackground = drawInBackground;
			web.opacity = opacity;

			return web;
		}

		public override void RegisterPaintingSlots(IMapPaintingSlotsRegistry mapPaintingSlotsRegistry) {
			CreateTilesManagerIfNecessary();
			var webMapElement = new WebMapElement(this, tilesManager);
			// Background layers register at priority 300 with labels priority 0, and overlays at
			// 900 with labels priority 1.
			int layerPriority = drawInBackground ? 300 : 900;
			int labelsPriority = 0;
			if (!drawInBackground) {
				labelsPriority = 1;
			}
			mapPaintingSlotsRegistry.RegisterSlot("web map", webMapElement, layerPriority, 1, false, labelsPriority);
		}

		public override void Reload(Valtenor.Common.Tasks.ITaskExecutionContext taskExecutionContext) {
			throw new NotSupportedException();
		}

		public override string ToString() {
			return string.Format(CultureInfo.InvariantCulture, "{0} ({1})", Description, webMapProvider);
		}


		protected override void Dispose(bool disposing) {
			DisposeOfAnyOldTilesManager();
			webMapProvider = null;
		}

		void CreateTilesManagerIfNecessary() {
			if (tilesManager == null) {
				tilesManager = tilesManagerFactory.CreateManager(webMapProvider);
			}
		}

		void DisposeOfAnyOldTilesManager() {
			if (tilesManager != null) {
				// Shutdown is given a 500 ms timeout before the factory destroys the manager.
				tilesManager.Shutdown(TimeSpan.FromMilliseconds(500));
				tilesManagerFactory.Destroy(tilesManager);
				tilesManager = null;
			}
		}
	}
}
