/*
 * GPX file contract with a settable file name, lists of routes, tracks and waypoints, add and
 * remove methods for each, and a statistics calculation.
 */
using System.Collections.Generic;

namespace Valtenor.GpsLibrary.Gpx
{
	public interface IGpxFile
	{
		string FileName { get; set; }
		IList<ITrack> Routes { get; }
		IList<ITrack> Tracks { get; }
		IList<ITrackPoint> Waypoints { get; }

		void AddRoute( ITrack route );
		void AddTrack( ITrack track );
		void AddWaypoint( ITrackPoint waypoint );
		GpsTrackStatistics CalculateStatistics();
		void RemoveRoute( ITrack route );
		void RemoveTrack( ITrack track );
		void RemoveWaypoint( ITrackPoint waypoint );
	}
}
