/*
 * Holds the options for one tile generation run. These are zoom range and bounds, storage location
 * and naming, and image options such as resolution, colour depth and subpixel precision. There are
 * also two callbacks: a per-tile save filter and an after-save action. GdiTileBitmapsSaver reads
 * the storage root, resolution, colour depth, size and fingerprint options and both callbacks.
 */
using System;
using Valtenor.Geometry;
using Karta.DataSources.WebMaps;
using Valtenor.Rasters;

namespace Karta.Services.Tiling
{
	public class TileGenerationSettings
	{
		private Bounds2 renderingBounds;
		private int minZoom;
		private int maxZoom;

		private string tileStorageRootDirectory;
		/// <summary>
		/// Null means no minimum file size; a value is passed to the bitmap saver as its
		/// MinimumFileSize.
		/// </summary>
		private long? minTileFileSize;
		private string mapName = "My Map";
		private string mapAttribution = String.Empty;
		private string mapDescription = "Made with Maperitive";

		private bool excludePartialTiles;


		/// <summary>
		/// Both start at 1, which means no supersampling and standard-size tiles.
		/// </summary>
		private int subpixelPrecision = 1;
		private int resolution = 1;
		private ColorDepth depth;
		private string bitmapType = "PNG";

		public bool ExcludePartialTiles
		{
			get { return excludePartialTiles; }
			set { excludePartialTiles = value; }
		}

		public string MapName
		{
			get { return mapName; }
			set { mapName = value; }
		}

		public string MapAttribution
		{
			get { return mapAttribution; }
			set { mapAttribution = value; }
		}

		public string MapDescription
		{
			get { return mapDescription; }
			set { mapDescription = value; }
		}

		public int MaxZoom
		{
			get { return maxZoom; }
			set { maxZoom = value; }
		}

		public long? MinTileFileSize
		{
			get { return minTileFileSize; }
			set { minTileFileSize = value; }
		}

		public int MinZoom
		{
			get { return minZoom; }
			set { minZoom = value; }
		}

		public Bounds2 RenderingBounds
		{
			get { return renderingBounds; }
			set { this.renderingBounds = value; }
		}

		public string TileStorageRootDirectory
		{
			get { return this.tileStorageRootDirectory; }
			set { this.tileStorageRootDirectory = value; }
		}
		
		public string MBTilesFileName { get; set; }

		public bool UseFingerprinting { get; set; }

		public int SubpixelPrecision
		{
			get { return subpixelPrecision; }
			set { subpixelPrecision = value; }
		}

		public int Resolution
		{
			get { return resolution; }
			set { resolution = value; }
		}

		public ColorDepth ColorDepth
		{
			get { return depth; }
			set { depth = value; }
		}

		public string BitmapType
		{
			get { return bitmapType; }
			set { bitmapType = value; }
		}

		public bool IsOverlayer { get; set; }

		/// <summary>
		/// Given each tile with its resolved file path before saving; returning false skips that
		/// tile.
		/// </summary>
		public Func<WebMapTile, bool> TileSaveFilter { get; set; }

		/// <summary>
		/// Called with the full path of each tile, but only after the saver reports that the file
		/// was written.
		/// </summary>
		public Action<string> AfterTileSaveAction { get; set; }
	}
}
