/*
 * Fixes the resolution of SRTM1 sources at 3600 intervals per degree, so each cell is 3601 samples
 * on a side, as Hgt1FileReader reads it.
 */
using Valtenor.Common.Tasks;
using Valtenor.Geometry;
using Valtenor.Rasters;

namespace Valtenor.DemLibrary.Srtm
{
    public abstract class Srtm1Source : SrtmSourceBase
    {
        public const int Srtm1Resolution = 3600;
        #region <<< SrtmSource<SrtmCell> abstract overrides >>>
        public override int Resolution
        {
            get
            {
                return Srtm1Resolution;
            }
        }

        #endregion

        protected Srtm1Source(IDemRasterTilesFetcher tilesFetcher)
            : base(tilesFetcher)
        {
        }
    }
}
