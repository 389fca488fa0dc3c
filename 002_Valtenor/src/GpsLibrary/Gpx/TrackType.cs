/*
 * Two-value enum that separates recorded tracks from planned routes.
 */
namespace Valtenor.GpsLibrary.Gpx
{
	public enum TrackType
	{
		RecordedTrack,
		PlannedRoute
	}
}
