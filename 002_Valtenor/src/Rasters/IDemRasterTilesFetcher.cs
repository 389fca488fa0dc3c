using System.Collections.Generic;
using Valtenor.Common.Tasks;

namespace Valtenor.Rasters
{
	/// <summary>
	/// Fills the DEM tiles a <see cref="DemRasterSourceBase"/> needs with their data (from disk or
	/// by downloading).
	/// </summary>
	public interface IDemRasterTilesFetcher
	{
		/// <summary>
		/// Called by the source's constructor, before the derived constructors have run.
		/// </summary>
		void Initialize(DemRasterSourceBase demRasterSource);
		IList<IRaster> FetchDemRasterTiles(ITaskExecutionContext taskExecutionContext, IList<IRaster> demRasterTiles);
	}
}
