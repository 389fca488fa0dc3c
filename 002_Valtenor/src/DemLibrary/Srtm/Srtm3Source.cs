/*
 * Fixes the resolution of SRTM3 sources at 1200 intervals per degree, which gives cells 1201
 * samples on a side.
 */
using Valtenor.Common.Tasks;
using Valtenor.Geometry;
using Valtenor.Rasters;

namespace Valtenor.DemLibrary.Srtm
{
	public abstract class Srtm3Source : SrtmSourceBase
	{
		public const int Srtm3Resolution = 1200;
		#region <<< SrtmSource<SrtmCell> abstract overrides >>>
		public override int Resolution
		{
			get
			{
				return Srtm3Resolution;
			}
		}
		#endregion

		protected Srtm3Source(IDemRasterTilesFetcher tilesFetcher)
			: base(tilesFetcher)
		{
		}
	}
}
