/*
 * Registers two user settings with defaults: the projection name written into OziExplorer .map
 * files ("Mercator") and the DEM source name ("SRTM3"); readers such as OziExplorerMapFile look
 * them up through the public key constants.
 */
using Valtenor.Common.Props;

namespace Valtenor.Geometry.Infrastructure
{
	public class ValtenorGeometryUserSettingsBuilder : IUserSettingsProvider
	{
		public const string SettingDemSourceId = "dem.source";
		public const string SettingOziProjection = "export.ozi.projection";

		public void RegisterSettings(PropertiesSchemaBuilder builder)
		{
			builder
				.Add(SettingOziProjection, "Mercator").Description("Specifies the OziExplorer projection to use in generated .map files")
				.Add(SettingDemSourceId, "SRTM3").Description("Specifies the name of the DEM source")
				;
		}
	}
}
