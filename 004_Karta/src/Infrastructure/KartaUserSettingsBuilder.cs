/*
 * Declares the application's user settings: each key gets a default value, a description and, for
 * some, a rendering tag of local or global. The public constants are the keys that code reads
 * settings by, such as the EarthData token read by the SRTM connection settings.
 */
namespace Karta.Infrastructure
{
	using Valtenor.Cartography.Printing;
	using Valtenor.Common.Props;
	using Karta.Plugins;
	using Karta.RenderingRules.PropertyTypes;

	public class KartaUserSettingsBuilder : IUserSettingsProvider
	{
		/// <summary>
		/// Keys named Setting and PropertyId are registered the same way; the prefix makes no
		/// difference below.
		/// </summary>
		public const string SettingDisplayPpi = "display.ppi";
		public const string SettingModeCoastlines = "map.coastline.mode";
		public const string SettingMaxZoom = "map.max-zoom";
		public const string SettingPrintPaper = "print.paper";
		public const string SettingUseMetricUnits = "user.use-metric";
		public const string PropertyIdDetectLabelCollision = "map.rendering.detect-label-collision";
		/// <summary>
		/// This key and the next two take the line label placement defaults set below: a corner
		/// angle of 20, a compression of 0.8 and a buffer space of 10.0.
		/// </summary>
		public const string PropertyIdMaxAllowedCornerAngle = "map.rendering.lflp.max-allowed-corner-angle";
		public const string PropertyIdMaxCompression = "map.rendering.lflp.max-compression";
		public const string PropertyIdMinBufferSpace = "map.rendering.lflp.min-buffer-space";
		public const string PropertyIdContourLabel = "map.rendering.contour.label";
		public const string PropertyIdWebMapZoomFactorCorrection = "map.rendering.webmap.zoom-factor-correction";
		public const string PropertyIdTileRenderingBoundsBuffer = "map.rendering.tiles.rendering-bounds-buffer";
		public const string SettingWebMapMaxLoadedTiles = "webmap.max-loaded-tiles";
		public const string SettingWebMapDownloadTimeout = "webmap.download-timeout";
		/// <summary>
		/// Defaults to null, so no token is specified until the user sets one.
		/// </summary>
		public const string SettingNasaEarthDataAuthToken = "user.earthdata-auth-token";
		public const string PropertyIdLabelsAbbreviate = "map.rendering.labels.abbreviate";

		#region IUserSettingsProvider Members

		public void RegisterSettings(PropertiesSchemaBuilder builder)
		{
			// Registered on the schema's type registry before any setting is added.
			builder.Schema.TypesRegistry.RegisterTypeHandler(new MapPositionTypeHandler());

			// Each Description and Tag call follows the Add it annotates. Defaults include a max
			// zoom of 19.0, 200 loaded web tiles, a 60 second tile download timeout, loose
			// coastline handling and 100 display PPI. Max zoom, tile count, timeout, token and
			// paper have no Tag. The decoration keys, attribution, grid, logo, logo width and
			// scale, are written here as literal strings with no constant. The tile bounds buffer
			// of 10 is a percentage, so by its description the bounds grow by ten percent.
			builder
				.Add(SettingUseMetricUnits, true)
				.Description("Specifies whether to use metric units or U.S. Customary units")
				.Tag("rendering", "local")
				.Add(SettingMaxZoom, 19.0f).Description("Specifies the maximum zoom level allowed")
				.Add(SettingWebMapMaxLoadedTiles, 200).Description("Specifies the maximum number of web map tiles loaded in the memory at the same time")
				.Add(SettingWebMapDownloadTimeout, 60).Description("Specifies the maximum time (in seconds) to wait for a web tile to download")
				.Add(SettingModeCoastlines, CoastlinesProcessingMode.Loose).Description("Specifies how to handle OSM coastlines and whether to fill the sea").Tag("rendering", "local")
				.Add(SettingDisplayPpi, 100.0f).Description("Specifies PPI (pixels per inch) value for your display")
				.Tag("rendering", "local")
				.Add(PropertyIdDetectLabelCollision, true).Description("Specifies whether to prevent point feature label collisions by hiding some of them")
				.Tag("rendering", "global")
				.Add(PropertyIdMaxAllowedCornerAngle, 20).Description("Line feature label placement: max allowed corner angle")
				.Tag("rendering", "local")
				.Add(PropertyIdMinBufferSpace, 10.0f).Description("Line feature label placement: min buffer space").Tag("rendering", "local")
				.Add(PropertyIdMaxCompression, 0.8f).Description("Line feature label placement: max compression").Tag("rendering", "local")
				.Add(PropertyIdContourLabel, false).Description("Specifies whether the contour symbol should place contour labels").Tag("rendering", "local")
				.Add("map.decoration.attribution", true).Description("Specifies whether to show the map attribution text").Tag("rendering", "global")
				.Add("map.decoration.grid", true).Description("Specifies whether to show the map grid").Tag("rendering", "global")
				.Add("map.decoration.logo", (ResourceLocation) null).Description("Specifies the location of the logo image to be shown on the map. Leave empty if no logo should be displayed").Tag("rendering", "global")
				.Add("map.decoration.logo.width", 100).Description("The width of the logo").Tag("rendering", "global").Add("map.decoration.scale", true).Description("Specifies whether to show the map scale").Tag("rendering", "global")
				.Add("map.decoration.scale.size", 1.25f).Description("The relative size of the map scale").Tag("rendering", "global").Add(PropertyIdWebMapZoomFactorCorrection, 0.0f).Description("The zoom correction to use for web maps. Values higher than 0 will make grainer web maps but will load quicker.").Tag("rendering", "global")
				.Add(PropertyIdLabelsAbbreviate, false).Description("Specifies whether to abrreviate labels. This is a temporary setting, do not use it.").Tag("rendering", "local").Add(PropertyIdTileRenderingBoundsBuffer, 10).Description("Specifies the additional buffer around the tile rendering bounds to prevent labels being cut off at neighboring tiles. Specified as percentage of value, the default is 10%").Tag("rendering", "global")
				.Add(SettingNasaEarthDataAuthToken, (string) null).Description("Specifies the OAuth 2.0 authentication token used to access the SRTM V3 data from NASA's server.")
				.Add(SettingPrintPaper, Paper.Default).Description("Specifies the paper format to use when exporting bitmaps and SVGs");
		}

		#endregion
	}
}
