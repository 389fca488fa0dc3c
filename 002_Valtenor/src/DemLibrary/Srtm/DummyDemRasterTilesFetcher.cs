using System.Collections.Generic;
using Valtenor.Common.Tasks;
using Valtenor.Rasters;

namespace Valtenor.DemLibrary.Srtm
{
	/// <summary>
	/// A tiles fetcher that fetches nothing: every requested tile is handed back without data.
	/// </summary>
	public class DummyDemRasterTilesFetcher : IDemRasterTilesFetcher
	{
		public void Initialize(DemRasterSourceBase demRasterSource)
		{
			// Nothing is fetched, so nothing about the source is needed.
		}

		public IList<IRaster> FetchDemRasterTiles(ITaskExecutionContext taskExecutionContext, IList<IRaster> demRasterTiles)
		{
			return demRasterTiles;
		}
	}
}
