/*
 * Factory that passes the user settings and SRS transformation service it was built with to a new
 * OziExplorerMapFile for each bitmap it is given. It writes nothing itself; output happens only
 * when Save is called on the returned object.
 */
using Valtenor.Common.Props;
using Valtenor.Rasters;
using Valtenor.SpatialReferencing;

namespace Valtenor.Geometry.Rasters
{
	public class OziExplorerMapFileType : IBitmapGeoreferenceSidecarFileType
	{
		private readonly IUserSettings userSettings;
		private readonly ISrsTransformationService srsTransformationService;

		public OziExplorerMapFileType(IUserSettings userSettings, ISrsTransformationService srsTransformationService)
		{
			this.userSettings = userSettings;
			this.srsTransformationService = srsTransformationService;
		}

		public IBitmapGeoreferenceSidecarFile CreateSidecarFile(IBitmapRaster bitmap)
		{
			return new OziExplorerMapFile(userSettings, bitmap, srsTransformationService);
		}
	}
}
