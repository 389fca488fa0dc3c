/*
 * Contract that downloads GPS data and returns it as a GpxFile.
 */
using Valtenor.GpsLibrary.Gpx;

namespace Valtenor.GpsLibrary
{
	public interface IGpsCommunicator
	{
		GpxFile DownloadGpsData();
	}
}
