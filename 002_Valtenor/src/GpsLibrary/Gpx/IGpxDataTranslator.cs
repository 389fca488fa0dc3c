/*
 * Contract that reads GPX data from a stream into a GpxFile and writes a GpxFile to a named file.
 */
using System.IO;

namespace Valtenor.GpsLibrary.Gpx
{
	public interface IGpxDataTranslator
	{
		void ReadGpxData( GpxFile gpxFile, Stream stream );
		void WriteGpxData( GpxFile gpxFile, string fileName );
	}
}
