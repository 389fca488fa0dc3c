namespace Karta.MapPainting
{
	/// <summary>
	/// The named painting cycles of a map. Slots are painted in the order of their cycle numbers
	/// (<see cref="Karta.DefaultMapping.MapPaintingSlot.PaintingCycle"/> holds the cycle as an int), so the values match
	/// the cycles the layers and symbol templates register their slots with.
	/// </summary>
	public enum PaintingCycle
	{
		/// <summary>Map background (cycle 100), including the sea.</summary>
		MapBackground = 100,
		/// <summary>Land masses (islands) over the sea (cycle 200).</summary>
		Landmass = 200,
		/// <summary>Bitmaps and web maps drawn in the background (cycle 300).</summary>
		BitmapInBackground = 300,
		/// <summary>Area fills (cycle 400).</summary>
		Polygons = 400,
		/// <summary>Bitmaps drawn in the foreground (cycle 500).</summary>
		BitmapInForeground = 500,
		/// <summary>Lines and contours (cycle 600).</summary>
		LineArtwork = 600,
		/// <summary>Shapes, shields and icons (cycle 700).</summary>
		SymbolsAndIcons = 700,
		/// <summary>Text labels (cycle 800); labels that avoid overlaps are placed together in this cycle.</summary>
		Labels = 800,
		/// <summary>The cycle whose labels the simple workflow places in one label pass; the same as <see cref="Labels"/>.</summary>
		Markup = Labels,
		/// <summary>Web map tiles drawn as an overlay (cycle 900).</summary>
		WebMapTiles = 900,
		/// <summary>Highlighted features (cycle 950).</summary>
		Highlights = 950,
		/// <summary>Map decoration: grid, scale, logo, bounds frames, GPX tracks (cycle 1000).</summary>
		MapDecoration = 1000,
	}
}
