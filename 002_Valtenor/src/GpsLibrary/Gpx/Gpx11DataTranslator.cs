using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Valtenor.GpsLibrary.Gpx.Schema11;

namespace Valtenor.GpsLibrary.Gpx
{
	/// <summary>
	/// Reads and writes GPX 1.1 (http://www.topografix.com/GPX/1/1).
	/// </summary>
	public class Gpx11DataTranslator : IGpxDataTranslator
	{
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
					var route = new Track(TrackType.PlannedRoute);
					FillTrack(route, rte.name, rte.cmt, rte.desc, rte.src, rte.link, rte.number, rte.type);
					var segment = new TrackSegment();
					if (rte.rtept != null)
					{
						foreach (wptType rtept in rte.rtept)
						{
							segment.AddPoint(ToTrackPoint(rtept));
						}
					}

					route.AddSegment(segment);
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
							var segment = new TrackSegment();
							if (trkseg.trkpt != null)
							{
								foreach (wptType trkpt in trkseg.trkpt)
								{
									segment.AddPoint(ToTrackPoint(trkpt));
								}
							}

							track.AddSegment(segment);
						}
					}

					gpxFile.AddTrack(track);
				}
			}
		}

		public void WriteGpxData(GpxFile gpxFile, string fileName)
		{
			var data = new gpxType { creator = "Valtenor" };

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

			var waypoints = new List<wptType>();
			foreach (ITrackPoint waypoint in gpxFile.Waypoints)
			{
				waypoints.Add(ToWpt(waypoint));
			}

			var routes = new List<rteType>();
			foreach (ITrack route in gpxFile.Routes)
			{
				var rtepts = new List<wptType>();
				foreach (ITrackSegment segment in route.Segments)
				{
					foreach (ITrackPoint point in segment.Points)
					{
						rtepts.Add(ToWpt(point));
					}
				}

				routes.Add(new rteType
				{
					name = route.Name,
					cmt = route.Comment,
					desc = route.Description,
					src = route.SourceOfData,
					link = ToLinks(route.Links),
					number = ToNumber(route.TrackNumber),
					type = route.TrackTypeString,
					rtept = rtepts.ToArray(),
				});
			}

			var tracks = new List<trkType>();
			foreach (ITrack track in gpxFile.Tracks)
			{
				var trksegs = new List<trksegType>();
				foreach (ITrackSegment segment in track.Segments)
				{
					var trkpts = new List<wptType>();
					foreach (ITrackPoint point in segment.Points)
					{
						trkpts.Add(ToWpt(point));
					}

					trksegs.Add(new trksegType { trkpt = trkpts.ToArray() });
				}

				tracks.Add(new trkType
				{
					name = track.Name,
					cmt = track.Comment,
					desc = track.Description,
					src = track.SourceOfData,
					link = ToLinks(track.Links),
					number = ToNumber(track.TrackNumber),
					type = track.TrackTypeString,
					trkseg = trksegs.ToArray(),
				});
			}

			data.wpt = waypoints.ToArray();
			data.rte = routes.ToArray();
			data.trk = tracks.ToArray();

			var settings = new XmlWriterSettings { Indent = true };
			using (XmlWriter writer = XmlWriter.Create(fileName, settings))
			{
				serializer.Serialize(writer, data);
			}
		}

		private static void FillTrack(Track track, string name, string cmt, string desc, string src, linkType[] links, string number, string type)
		{
			track.Name = name;
			track.Comment = cmt;
			track.Description = desc;
			track.SourceOfData = src;
			track.TrackNumber = ParseNumber(number);
			track.TrackTypeString = type;
			if (links != null)
			{
				foreach (linkType link in links)
				{
					track.Links.Add(new Link { Href = link.href, Text = link.text, Type = link.type });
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
				NumberOfSatellites = ParseNumber(wpt.sat),
				HorizontalDilutionOfPrecision = wpt.hdopSpecified ? wpt.hdop : (decimal?)null,
				VerticalDilutionOfPrecision = wpt.vdopSpecified ? wpt.vdop : (decimal?)null,
				PositionDilutionOfPrecision = wpt.pdopSpecified ? wpt.pdop : (decimal?)null,
				AgeOfGpsData = wpt.ageofdgpsdataSpecified ? wpt.ageofdgpsdata : (decimal?)null,
				DgpsId = wpt.dgpsid,
			};

			// ITrackPoint keeps a single link: the first one.
			if (wpt.link != null && wpt.link.Length > 0)
			{
				point.Link = new Link { Href = wpt.link[0].href, Text = wpt.link[0].text, Type = wpt.link[0].type };
			}

			return point;
		}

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
				sat = ToNumber(point.NumberOfSatellites),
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
			if (GpxFixTypes.TryParse(point.FixType, out fix))
			{
				wpt.fix = fix;
				wpt.fixSpecified = true;
			}

			if (point.Link != null)
			{
				wpt.link = new[] { new linkType { href = point.Link.Href, text = point.Link.Text, type = point.Link.Type } };
			}

			return wpt;
		}

		private static linkType[] ToLinks(IList<Link> links)
		{
			if (links.Count == 0)
			{
				return null;
			}

			var result = new linkType[links.Count];
			for (int i = 0; i < links.Count; i++)
			{
				result[i] = new linkType { href = links[i].Href, text = links[i].Text, type = links[i].Type };
			}

			return result;
		}

		private static int? ParseNumber(string text)
		{
			int value;
			return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : (int?)null;
		}

		private static string ToNumber(int? value)
		{
			return value.HasValue ? value.Value.ToString(CultureInfo.InvariantCulture) : null;
		}
	}
}
