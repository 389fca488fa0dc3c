/*
 * Converts between GpxFile and the GPX 1.0 schema classes in both directions. Reading deserializes
 * the whole stream into one gpx object. It then adds to the given GpxFile, in this order, the
 * waypoints, the routes (as PlannedRoute tracks) and the tracks (as RecordedTrack tracks with one
 * segment per trkseg). Writing builds a new gpx object with bounds from the file's statistics,
 * flattens each route into one point list, keeps at most one link per route or track, and passes
 * the object to GpxTranslation.WriteXml. Waypoints and route points share gpxWpt while track
 * points use gpxTrkTrksegTrkpt, so each direction has one converter per schema type with the same
 * field mapping.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Valtenor.GpsLibrary.Gpx.Schema10;

namespace Valtenor.GpsLibrary.Gpx
{
	/// <summary>
	/// Reads and writes GPX 1.0 (http://www.topografix.com/GPX/1/0). A GPX 1.0 element has one
	/// link, given by its url and urlname elements.
	/// </summary>
	public class Gpx10DataTranslator : IGpxDataTranslator
	{
		/// <summary>
		/// Built once for the gpx root type and shared by every read and write of this class, since
		/// the serializer only depends on the type.
		/// </summary>
		private static readonly XmlSerializer serializer = new XmlSerializer(typeof(gpx));

		public void ReadGpxData(GpxFile gpxFile, Stream stream)
		{
			var data = (gpx)serializer.Deserialize(stream);

			// An array is null when the document has no element of that kind, so each section is
			// checked before it is iterated.
			if (data.wpt != null)
			{
				foreach (gpxWpt wpt in data.wpt)
				{
					gpxFile.AddWaypoint(ToTrackPoint(wpt));
				}
			}

			if (data.rte != null)
			{
				foreach (gpxRte rte in data.rte)
				{
					// A route always becomes exactly one segment, built from its rtept points.
					var route = new Track(TrackType.PlannedRoute);
					FillTrack(route, rte.name, rte.cmt, rte.desc, rte.src, rte.url, rte.urlname, rte.number);
					route.AddSegment(GpxTranslation.ReadSegment<gpxWpt>(rte.rtept, ToTrackPoint));
					gpxFile.AddRoute(route);
				}
			}

			if (data.trk != null)
			{
				foreach (gpxTrk trk in data.trk)
				{
					// A track with no trkseg elements is still added, with no segments.
					var track = new Track(TrackType.RecordedTrack);
					FillTrack(track, trk.name, trk.cmt, trk.desc, trk.src, trk.url, trk.urlname, trk.number);
					if (trk.trkseg != null)
					{
						foreach (gpxTrkTrkseg trkseg in trk.trkseg)
						{
							track.AddSegment(GpxTranslation.ReadSegment<gpxTrkTrksegTrkpt>(trkseg.trkpt, ToTrackPoint));
						}
					}

					gpxFile.AddTrack(track);
				}
			}
		}

		public void WriteGpxData(GpxFile gpxFile, string fileName)
		{
			var data = new gpx { creator = "Valtenor" };

			// CalculateStatistics covers track, route and waypoint positions; when it found none,
			// the bounds element is left out. X is longitude and Y latitude, and the
			// double-to-decimal casts throw OverflowException for NaN or infinite coordinates.
			GpsTrackStatistics statistics = gpxFile.CalculateStatistics();
			if (statistics.Bounds.IsSet)
			{
				data.bounds = new boundsType
				{
					minlat = (decimal)statistics.Bounds.MinY,
					minlon = (decimal)statistics.Bounds.MinX,
					maxlat = (decimal)statistics.Bounds.MaxY,
					maxlon = (decimal)statistics.Bounds.MaxX,
				};
			}

			var routes = new List<gpxRte>();
			foreach (ITrack route in gpxFile.Routes)
			{
				// GPX 1.0 has a single url/urlname pair, so only the route's first link is written
				// and any further links are dropped.
				Link link = route.Links.Count > 0 ? route.Links[0] : null;
				// The route's segments are concatenated into one rtept list. A route with segments
				// of 3 and 4 points is written as 7 points and reads back as one segment of 7.
				routes.Add(new gpxRte
				{
					name = route.Name,
					cmt = route.Comment,
					desc = route.Description,
					src = route.SourceOfData,
					url = link != null ? link.Href : null,
					urlname = link != null ? link.Text : null,
					number = GpxTranslation.ToNumber(route.TrackNumber),
					rtept = GpxTranslation.WritePoints(route.Segments.SelectMany(segment => segment.Points), ToWpt),
				});
			}

			var tracks = new List<gpxTrk>();
			foreach (ITrack track in gpxFile.Tracks)
			{
				var trksegs = new List<gpxTrkTrkseg>();
				foreach (ITrackSegment segment in track.Segments)
				{
					// Each track segment becomes its own trkseg, so track segment boundaries
					// survive a write and read.
					trksegs.Add(new gpxTrkTrkseg { trkpt = GpxTranslation.WritePoints(segment.Points, ToTrkpt) });
				}

				// As for routes, only the first link of the track is kept.
				Link link = track.Links.Count > 0 ? track.Links[0] : null;
				tracks.Add(new gpxTrk
				{
					name = track.Name,
					cmt = track.Comment,
					desc = track.Description,
					src = track.SourceOfData,
					url = link != null ? link.Href : null,
					urlname = link != null ? link.Text : null,
					number = GpxTranslation.ToNumber(track.TrackNumber),
					trkseg = trksegs.ToArray(),
				});
			}

			// rte and trk are always given arrays, empty when the file has no routes or tracks.
			data.wpt = GpxTranslation.WritePoints(gpxFile.Waypoints, ToWpt);
			data.rte = routes.ToArray();
			data.trk = tracks.ToArray();

			GpxTranslation.WriteXml(serializer, data, fileName);
		}

		/// <summary>
		/// Shared metadata goes through GpxTranslation.FillTrack. A Link is created only when url
		/// is present, and its text may then be null.
		/// </summary>
		private static void FillTrack(Track track, string name, string cmt, string desc, string src, string url, string urlname, string number)
		{
			GpxTranslation.FillTrack(track, name, cmt, desc, src, number);
			if (url != null)
			{
				track.Links.Add(new Link(url, urlname));
			}
		}

		/// <summary>
		/// Each optional value is taken only when its Specified flag is set, otherwise the property
		/// is null, so an absent elevation stays distinct from an elevation of 0. Longitude comes
		/// first because TrackPoint takes X then Y.
		/// </summary>
		private static TrackPoint ToTrackPoint(gpxWpt wpt)
		{
			return new TrackPoint((double)wpt.lon, (double)wpt.lat)
			{
				Elevation = wpt.eleSpecified ? (double)wpt.ele : (double?)null,
				Time = wpt.timeSpecified ? wpt.time : (DateTime?)null,
				MagneticVariation = wpt.magvarSpecified ? wpt.magvar : (decimal?)null,
				GeoidHeight = wpt.geoidheightSpecified ? wpt.geoidheight : (decimal?)null,
				Name = wpt.name,
				Comment = wpt.cmt,
				Description = wpt.desc,
				SourceOfData = wpt.src,
				Link = wpt.url != null ? new Link(wpt.url, wpt.urlname) : null,
				Symbol = wpt.sym,
				PointType = wpt.type,
				FixType = wpt.fixSpecified ? GpxFixTypes.ToText(wpt.fix) : null,
				NumberOfSatellites = GpxTranslation.ParseNumber(wpt.sat),
				HorizontalDilutionOfPrecision = wpt.hdopSpecified ? wpt.hdop : (decimal?)null,
				VerticalDilutionOfPrecision = wpt.vdopSpecified ? wpt.vdop : (decimal?)null,
				PositionDilutionOfPrecision = wpt.pdopSpecified ? wpt.pdop : (decimal?)null,
				AgeOfGpsData = wpt.ageofdgpsdataSpecified ? wpt.ageofdgpsdata : (decimal?)null,
				DgpsId = wpt.dgpsid,
			};
		}

		/// <summary>
		/// Same mapping as the gpxWpt overload, for the track point schema type; the two must be
		/// kept in step.
		/// </summary>
		private static TrackPoint ToTrackPoint(gpxTrkTrksegTrkpt trkpt)
		{
			return new TrackPoint((double)trkpt.lon, (double)trkpt.lat)
			{
				Elevation = trkpt.eleSpecified ? (double)trkpt.ele : (double?)null,
				Time = trkpt.timeSpecified ? trkpt.time : (DateTime?)null,
				MagneticVariation = trkpt.magvarSpecified ? trkpt.magvar : (decimal?)null,
				GeoidHeight = trkpt.geoidheightSpecified ? trkpt.geoidheight : (decimal?)null,
				Name = trkpt.name,
				Comment = trkpt.cmt,
				Description = trkpt.desc,
				SourceOfData = trkpt.src,
				Link = trkpt.url != null ? new Link(trkpt.url, trkpt.urlname) : null,
				Symbol = trkpt.sym,
				PointType = trkpt.type,
				FixType = trkpt.fixSpecified ? GpxFixTypes.ToText(trkpt.fix) : null,
				NumberOfSatellites = GpxTranslation.ParseNumber(trkpt.sat),
				HorizontalDilutionOfPrecision = trkpt.hdopSpecified ? trkpt.hdop : (decimal?)null,
				VerticalDilutionOfPrecision = trkpt.vdopSpecified ? trkpt.vdop : (decimal?)null,
				PositionDilutionOfPrecision = trkpt.pdopSpecified ? trkpt.pdop : (decimal?)null,
				AgeOfGpsData = trkpt.ageofdgpsdataSpecified ? trkpt.ageofdgpsdata : (decimal?)null,
				DgpsId = trkpt.dgpsid,
			};
		}

		/// <summary>
		/// Each nullable value is written as GetValueOrDefault plus a Specified flag taken from
		/// HasValue, so a missing value yields 0 with the flag false. The fix is marked specified
		/// only when GpxFixTypes.TryParse accepts the FixType text.
		/// </summary>
		private static gpxWpt ToWpt(ITrackPoint point)
		{
			fixType fix;
			bool fixSpecified = GpxFixTypes.TryParse(point.FixType, out fix);
			return new gpxWpt
			{
				lon = (decimal)point.Location.X,
				lat = (decimal)point.Location.Y,
				ele = (decimal)point.Elevation.GetValueOrDefault(),
				eleSpecified = point.Elevation.HasValue,
				time = point.Time.GetValueOrDefault(),
				timeSpecified = point.Time.HasValue,
				magvar = point.MagneticVariation.GetValueOrDefault(),
				magvarSpecified = point.MagneticVariation.HasValue,
				geoidheight = point.GeoidHeight.GetValueOrDefault(),
				geoidheightSpecified = point.GeoidHeight.HasValue,
				name = point.Name,
				cmt = point.Comment,
				desc = point.Description,
				src = point.SourceOfData,
				url = point.Link != null ? point.Link.Href : null,
				urlname = point.Link != null ? point.Link.Text : null,
				sym = point.Symbol,
				type = point.PointType,
				fix = fix,
				fixSpecified = fixSpecified,
				sat = GpxTranslation.ToNumber(point.NumberOfSatellites),
				hdop = point.HorizontalDilutionOfPrecision.GetValueOrDefault(),
				hdopSpecified = point.HorizontalDilutionOfPrecision.HasValue,
				vdop = point.VerticalDilutionOfPrecision.GetValueOrDefault(),
				vdopSpecified = point.VerticalDilutionOfPrecision.HasValue,
				pdop = point.PositionDilutionOfPrecision.GetValueOrDefault(),
				pdopSpecified = point.PositionDilutionOfPrecision.HasValue,
				ageofdgpsdata = point.AgeOfGpsData.GetValueOrDefault(),
				ageofdgpsdataSpecified = point.AgeOfGpsData.HasValue,
				dgpsid = point.DgpsId,
			};
		}

		/// <summary>
		/// Identical field mapping to ToWpt but producing the track point schema type, used for
		/// trkseg points; a change to one mapping needs the same change here.
		/// </summary>
		private static gpxTrkTrksegTrkpt ToTrkpt(ITrackPoint point)
		{
			fixType fix;
			bool fixSpecified = GpxFixTypes.TryParse(point.FixType, out fix);
			return new gpxTrkTrksegTrkpt
			{
				lon = (decimal)point.Location.X,
				lat = (decimal)point.Location.Y,
				ele = (decimal)point.Elevation.GetValueOrDefault(),
				eleSpecified = point.Elevation.HasValue,
				time = point.Time.GetValueOrDefault(),
				timeSpecified = point.Time.HasValue,
				magvar = point.MagneticVariation.GetValueOrDefault(),
				magvarSpecified = point.MagneticVariation.HasValue,
				geoidheight = point.GeoidHeight.GetValueOrDefault(),
				geoidheightSpecified = point.GeoidHeight.HasValue,
				name = point.Name,
				cmt = point.Comment,
				desc = point.Description,
				src = point.SourceOfData,
				url = point.Link != null ? point.Link.Href : null,
				urlname = point.Link != null ? point.Link.Text : null,
				sym = point.Symbol,
				type = point.PointType,
				fix = fix,
				fixSpecified = fixSpecified,
				sat = GpxTranslation.ToNumber(point.NumberOfSatellites),
				hdop = point.HorizontalDilutionOfPrecision.GetValueOrDefault(),
				hdopSpecified = point.HorizontalDilutionOfPrecision.HasValue,
				vdop = point.VerticalDilutionOfPrecision.GetValueOrDefault(),
				vdopSpecified = point.VerticalDilutionOfPrecision.HasValue,
				pdop = point.PositionDilutionOfPrecision.GetValueOrDefault(),
				pdopSpecified = point.PositionDilutionOfPrecision.HasValue,
				ageofdgpsdata = point.AgeOfGpsData.GetValueOrDefault(),
				ageofdgpsdataSpecified = point.AgeOfGpsData.HasValue,
				dgpsid = point.DgpsId,
			};
		}
	}
}
