/*
 * Contract that takes a list of GPX files and returns a processed list.
 */
using System.Collections.Generic;

namespace Valtenor.GpsLibrary.Gpx.Processing
{
	public interface IGpxDataProcessor
	{
		IList<IGpxFile> ProcessFiles( IList<IGpxFile> files );
	}
}
