/*
 * Converts between GpxFile and the GPX 1.1 schema classes. Reading adds waypoints, then routes as
 * single-segment PlannedRoute tracks, then tracks with one segment per trkseg. Writing rebuilds
 * the schema object with the bounds placed inside metadata and passes it to
 * GpxTranslation.WriteXml. Routes and tracks here keep their whole link list and their type text,
 * while points keep only one link. Every point kind shares wptType, so one ToTrackPoint and one
 * ToWpt serve waypoints, route points and track points.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Valtenor.GpsLibrary.Gpx.Schema11;

namespace Valtenor.GpsLibrary.Gpx
{
	/// <summary>
	/// Reads and writes GPX 1.1 (http://www.topografix.com/GPX/1/1).
	/// </summary>
	public class Gpx11DataTranslator : IGpxDataTranslator
	{
		/// <summary>
		/// Built once for the gpxType root and shared by every read and write.
		/// </summary>
		private static readonly XmlSerializer serializer = new XmlSerializer(typeof(gpxType));

		public void ReadGpxData(GpxFile gpxFile, Stream stream)
		{
			var data = (gpxType)serializer.Deserialize(stream);

			if (data.wpt != null)
			{
				foreach (wptType wpt in data.wpt)
				{
					gpxFile.AddWaypoint(ToTrackPoint(wpt));
				}
			}

			if (data.rte != null)
			{
				foreach (rteType rte in data.rte)
				{
					// Routes become PlannedRoute tracks holding exactly one segment of their rtept
					// points.
					var route = new Track(TrackType.PlannedRoute);
					FillTrack(route, rte.name, rte.cmt, rte.desc, rte.src, rte.link, rte.number, rte.type);
					route.AddSegment(GpxTranslation.ReadSegment<wptType>(rte.rtept, ToTrackPoint));
					gpxFile.AddRoute(route);
				}
			}

			if (data.trk != null)
			{
				foreach (trkType trk in data.trk)
				{
					var track = new Track(TrackType.RecordedTrack);
					FillTrack(track, trk.name, trk.cmt, trk.desc, trk.src, trk.link, trk.number, trk.type);
					if (trk.trkseg != null)
					{
						foreach (trksegType trkseg in trk.trkseg)
						{
							// Track points are wptType as well, so the same ToTrackPoint converts
							// them.
							track.AddSegment(GpxTranslation.ReadSegment<wptType>(trkseg.trkpt, ToTrackPoint));
						}
					}

					gpxFile.AddTrack(track);
				}
			}
		}

		public void WriteGpxData(GpxFile gpxFile, string fileName)
		{
			var data = new gpxType { creator = "Valtenor" };

			// In GPX 1.1 the bounds sit inside metadata; with no positions at all, neither
			// metadata nor bounds is written.
			GpsTrackStatistics statistics = gpxFile.CalculateStatistics();
			if (statistics.Bounds.IsSet)
			{
				data.metadata = new metadataType
				{
					bounds = new boundsType
					{
						minlat = (decimal)statistics.Bounds.MinY,
						minlon = (decimal)statistics.Bounds.MinX,
						maxlat = (decimal)statistics.Bounds.MaxY,
						maxlon = (decimal)statistics.Bounds.MaxX,
					}
				};
			}

			var routes = new List<rteType>();
			foreach (ITrack route in gpxFile.Routes)
			{
				// All links and the type text are written, but the segments are concatenated into
				// one rtept list, so a multi-segment route reads back as a single segment.
				routes.Add(new rteType
				{
					name = route.Name,
					cmt = route.Comment,
					desc = route.Description,
					src = route.SourceOfData,
					link = ToLinks(route.Links),
					number = GpxTranslation.ToNumber(route.TrackNumber),
					type = route.TrackTypeString,
					rtept = GpxTranslation.WritePoints(route.Segments.SelectMany(segment => segment.Points), ToWpt),
				});
			}

			var tracks = new List<trkType>();
			foreach (ITrack track in gpxFile.Tracks)
			{
				var trksegs = new List<trksegType>();
				foreach (ITrackSegment segment in track.Segments)
				{
					// Each segment becomes one trkseg, keeping segment boundaries of tracks.
					trksegs.Add(new trksegType { trkpt = GpxTranslation.WritePoints(segment.Points, ToWpt) });
				}

				tracks.Add(new trkType
				{
					name = track.Name,
					cmt = track.Comment,
					desc = track.Description,
					src = track.SourceOfData,
					link = ToLinks(track.Links),
					number = GpxTranslation.ToNumber(track.TrackNumber),
					type = track.TrackTypeString,
					trkseg = trksegs.ToArray(),
				});
			}

			data.wpt = GpxTranslation.WritePoints(gpxFile.Waypoints, ToWpt);
			data.rte = routes.ToArray();
			data.trk = tracks.ToArray();

			GpxTranslation.WriteXml(serializer, data, fileName);
		}

		/// <summary>
		/// Besides the shared fields, stores the type text and every link in document order; a null
		/// links array adds none.
		/// </summary>
		private static void FillTrack(Track track, string name, string cmt, string desc, string src, linkType[] links, string number, string type)
		{
			GpxTranslation.FillTrack(track, name, cmt, desc, src, number);
			track.TrackTypeString = type;
			if (links != null)
			{
				foreach (linkType link in links)
				{
					track.Links.Add(ToLink(link));
				}
			}
		}

		private static TrackPoint ToTrackPoint(wptType wpt)
		{
			var point = new TrackPoint((double)wpt.lon, (double)wpt.lat)
			{
				Elevation = wpt.eleSpecified ? (double)wpt.ele : (double?)null,
				Time = wpt.timeSpecified ? wpt.time : (DateTime?)null,
				MagneticVariation = wpt.magvarSpecified ? wpt.magvar : (decimal?)null,
				GeoidHeight = wpt.geoidheightSpecified ? wpt.geoidheight : (decimal?)null,
				Name = wpt.name,
				Comment = wpt.cmt,
				Description = wpt.desc,
				SourceOfData = wpt.src,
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

			// ITrackPoint keeps a single link: the first one.
			if (wpt.link != null && wpt.link.Length > 0)
			{
				point.Link = ToLink(wpt.link[0]);
			}

			return point;
		}

		/// <summary>
		/// Elevation and time are assigned only when present, which leaves their Specified flags at
		/// the default false. The other optional values always take their flag from HasValue and
		/// their value from GetValueOrDefault. Both forms end with the flag false for an absent
		/// value.
		/// </summary>
		private static wptType ToWpt(ITrackPoint point)
		{
			var wpt = new wptType
			{
				lon = (decimal)point.Location.X,
				lat = (decimal)point.Location.Y,
				name = point.Name,
				cmt = point.Comment,
				desc = point.Description,
				src = point.SourceOfData,
				sym = point.Symbol,
				type = point.PointType,
				sat = GpxTranslation.ToNumber(point.NumberOfSatellites),
				dgpsid = point.DgpsId,
			};

			if (point.Elevation.HasValue)
			{
				wpt.ele = (decimal)point.Elevation.Value;
				wpt.eleSpecified = true;
			}

			if (point.Time.HasValue)
			{
				wpt.time = point.Time.Value;
				wpt.timeSpecified = true;
			}

			wpt.magvarSpecified = point.MagneticVariation.HasValue;
			wpt.magvar = point.MagneticVariation.GetValueOrDefault();
			wpt.geoidheightSpecified = point.GeoidHeight.HasValue;
			wpt.geoidheight = point.GeoidHeight.GetValueOrDefault();
			wpt.hdopSpecified = point.HorizontalDilutionOfPrecision.HasValue;
			wpt.hdop = point.HorizontalDilutionOfPrecision.GetValueOrDefault();
			wpt.vdopSpecified = point.VerticalDilutionOfPrecision.HasValue;
			wpt.vdop = point.VerticalDilutionOfPrecision.GetValueOrDefault();
			wpt.pdopSpecified = point.PositionDilutionOfPrecision.HasValue;
			wpt.pdop = point.PositionDilutionOfPrecision.GetValueOrDefault();
			wpt.ageofdgpsdataSpecified = point.AgeOfGpsData.HasValue;
			wpt.ageofdgpsdata = point.AgeOfGpsData.GetValueOrDefault();

			fixType fix;
			// The fix element is marked specified only when the FixType text parses.
			if (GpxFixTypes.TryParse(point.FixType, out fix))
			{
				wpt.fix = fix;
				wpt.fixSpecified = true;
			}

			// A point has at most one link, written as a one-element array.
			if (point.Link != null)
			{
				wpt.link = new[] { ToLinkType(point.Link) };
			}

			return wpt;
		}

		/// <summary>
		/// Returns null rather than an empty array when there are no links; otherwise the order of
		/// the links is kept.
		/// </summary>
		private static linkType[] ToLinks(IList<Link> links)
		{
			if (links.Count == 0)
			{
				return null;
			}

			var result = new linkType[links.Count];
			for (int i = 0; i < links.Count; i++)
			{
				result[i] = ToLinkType(links[i]);
			}

			return result;
		}

		/// <summary>
		/// Text and type are copied as they are and may be null.
		/// </summary>
		private static Link ToLink(linkType link)
		{
			return new Link { Href = link.href, Text = link.text, Type = link.type };
		}

		private static linkType ToLinkType(Link link)
		{
			return new linkType { href = link.Href, text = link.Text, type = link.Type };
		}
	}
}
