/*
 * Registry contract for raster sources: built-in sources are registered, looked up and tested by
 * string id, and one of them is made active.
 */
using System.Collections.Generic;
using Valtenor.Rasters;

namespace Valtenor.DemLibrary
{
	public interface IDemSourcesRegistry
	{
		IRasterSource ActiveSource { get; }

		IRasterSource GetBuiltInSource( string sourceId );
		bool IsBuiltInSource( string sourceId );
		void RegisterBuiltInSources( IEnumerable<IRasterSource> customDemSources );
		void SetActiveSource( string sourceId );
	}
}
