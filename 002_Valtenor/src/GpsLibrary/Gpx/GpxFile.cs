/*
 * Holds the routes, tracks and waypoints of a GPX document and picks the translator that reads and
 * writes it. Load reads the file into memory, chooses the 1.0 or 1.1 translator from the root
 * element's namespace, and lets it fill a new instance. Save later uses that same translator, so a
 * file is written in the version it was read in. CalculateStatistics walks the three lists to
 * compute bounds, point count, track length and time span; both translators call it while writing
 * to get the bounds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Valtenor.GpsLibrary.Gpx
{
	/// <summary>
	/// The tracks, routes and waypoints of a GPX file. Load reads GPX 1.0 and 1.1; Save writes
	/// the version the file was loaded in (GPX 1.1 for new files).
	/// </summary>
	public class GpxFile : IGpxFile
	{
		public const string Gpx10Namespace = "http://www.topografix.com/GPX/1/0";
		public const string Gpx11Namespace = "http://www.topografix.com/GPX/1/1";

		/// <summary>
		/// Mean Earth radius in metres, used by Distance.
		/// </summary>
		private const double EarthRadius = 6371000;

		private readonly List<ITrack> routes = new List<ITrack>();
		private readonly List<ITrack> tracks = new List<ITrack>();
		private readonly List<ITrackPoint> waypoints = new List<ITrackPoint>();
		/// <summary>
		/// Used by files created in code; Load replaces it with the translator that matches the
		/// file.
		/// </summary>
		private IGpxDataTranslator translator = new Gpx11DataTranslator();

		public string FileName { get; set; }

		public IList<ITrack> Routes
		{
			get { return routes; }
		}

		public IList<ITrack> Tracks
		{
			get { return tracks; }
		}

		public IList<ITrackPoint> Waypoints
		{
			get { return waypoints; }
		}

		/// <summary>
		/// Reads a GPX 1.0 or 1.1 file; the version is told by the namespace of the root element.
		/// </summary>
		/// <exception cref="NotSupportedException">The file is not GPX 1.0 or 1.1.</exception>
		public static GpxFile Load(string fileName)
		{
			var gpxFile = new GpxFile();
			gpxFile.FileName = fileName;

			// The bytes are read once so that the namespace check and the full read each start
			// from a fresh stream over the same data.
			byte[] data = File.ReadAllBytes(fileName);
			string rootNamespace;
			using (var reader = XmlReader.Create(new MemoryStream(data)))
			{
				// MoveToContent skips the declaration, comments and whitespace, so NamespaceURI is
				// that of the root element.
				reader.MoveToContent();
				rootNamespace = reader.NamespaceURI;
			}

			// An exact string match: any other namespace, or none, is rejected.
			switch (rootNamespace)
			{
				case Gpx10Namespace:
					gpxFile.translator = new Gpx10DataTranslator();
					break;
				case Gpx11Namespace:
					gpxFile.translator = new Gpx11DataTranslator();
					break;
				default:
					throw new NotSupportedException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "'{0}' is not a GPX 1.0 or 1.1 file.", fileName));
			}

			using (var stream = new MemoryStream(data))
			{
				gpxFile.translator.ReadGpxData(gpxFile, stream);
			}

			return gpxFile;
		}

		/// <summary>
		/// Writes the file and makes fileName the file's name.
		/// </summary>
		public void Save(string fileName)
		{
			translator.WriteGpxData(this, fileName);
			// Set only after the write returns, so a write that throws leaves the old name in
			// place.
			FileName = fileName;
		}

		public void AddRoute(ITrack route)
		{
			routes.Add(route);
		}

		public void AddTrack(ITrack track)
		{
			tracks.Add(track);
		}

		public void AddWaypoint(ITrackPoint waypoint)
		{
			waypoints.Add(waypoint);
		}

		public void RemoveRoute(ITrack route)
		{
			routes.Remove(route);
		}

		public void RemoveTrack(ITrack track)
		{
			tracks.Remove(track);
		}

		public void RemoveWaypoint(ITrackPoint waypoint)
		{
			waypoints.Remove(waypoint);
		}

		public GpsTrackStatistics CalculateStatistics()
		{
			var statistics = new GpsTrackStatistics();

			foreach (ITrack track in tracks)
			{
				foreach (ITrackSegment segment in track.Segments)
				{
					// Reset for each segment, so the gap between the last point of one segment and
					// the first of the next is not added to TracksLength.
					ITrackPoint previous = null;
					foreach (ITrackPoint point in segment.Points)
					{
						statistics.Bounds.ExtendToCover(point.Location.X, point.Location.Y);
						statistics.TrackPointsCount++;
						if (previous != null)
						{
							statistics.TracksLength += Distance(previous, point);
						}

						// Points without a time are skipped. The first timed point sets both
						// StartTime and EndTime, and later ones only widen the span.
						if (point.Time.HasValue)
						{
							if (statistics.StartTime == null || point.Time < statistics.StartTime)
							{
								statistics.StartTime = point.Time;
							}

							if (statistics.EndTime == null || point.Time > statistics.EndTime)
							{
								statistics.EndTime = point.Time;
							}
						}

						previous = point;
					}
				}
			}

			// Routes and waypoints only widen the bounds; they add nothing to the point count,
			// length or times.
			foreach (ITrack route in routes)
			{
				foreach (ITrackSegment segment in route.Segments)
				{
					foreach (ITrackPoint point in segment.Points)
					{
						statistics.Bounds.ExtendToCover(point.Location.X, point.Location.Y);
					}
				}
			}

			foreach (ITrackPoint waypoint in waypoints)
			{
				statistics.Bounds.ExtendToCover(waypoint.Location.X, waypoint.Location.Y);
			}

			return statistics;
		}

		/// <summary>
		/// The great-circle (haversine) distance between two points, in metres.
		/// </summary>
		private static double Distance(ITrackPoint a, ITrackPoint b)
		{
			double lat1 = a.Location.Y * Math.PI / 180;
			double lat2 = b.Location.Y * Math.PI / 180;
			double dLat = lat2 - lat1;
			double dLon = (b.Location.X - a.Location.X) * Math.PI / 180;
			double h = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
				+ Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
			// Example: two points on one meridian 1° of latitude apart give dLat ≈ 0.0174533 and h
			// ≈ 7.615e-5. Asin(Sqrt(h)) ≈ 0.0087266, and times 2·6371000 that is about 111195 m.
			// Math.Min keeps rounding from pushing the Asin argument above 1, which would give
			// NaN, for nearly antipodal points.
			return 2 * EarthRadius * Math.Asin(Math.Min(1, Math.Sqrt(h)));
		}
	}
}
