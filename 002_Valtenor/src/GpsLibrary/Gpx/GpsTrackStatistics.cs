using System;
using Valtenor.Geometry;

namespace Valtenor.GpsLibrary.Gpx
{
	/// <summary>
	/// Figures summed over a GPX file: the area covered by its tracks, routes and waypoints, and
	/// the number of track points, length and time span of its tracks.
	/// </summary>
	public class GpsTrackStatistics
	{
		private readonly Bounds2 bounds = new Bounds2();

		/// <summary>
		/// Longitude/latitude bounds of all points; not set when the file has no points.
		/// </summary>
		public Bounds2 Bounds
		{
			get { return bounds; }
		}

		public int TrackPointsCount { get; set; }

		/// <summary>
		/// The length of all track segments in metres (on a sphere of radius 6371 km).
		/// </summary>
		public double TracksLength { get; set; }

		/// <summary>
		/// The earliest track point time; null when no track point has one.
		/// </summary>
		public DateTime? StartTime { get; set; }

		/// <summary>
		/// The latest track point time; null when no track point has one.
		/// </summary>
		public DateTime? EndTime { get; set; }
	}
}
