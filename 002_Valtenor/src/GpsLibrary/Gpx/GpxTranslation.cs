using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.Serialization;

namespace Valtenor.GpsLibrary.Gpx
{
	/// <summary>
	/// What the GPX 1.0 and 1.1 translators do alike: the fields common to routes and tracks,
	/// segments of points, numbers kept as text, and writing the serialized file.
	/// </summary>
	internal static class GpxTranslation
	{
		/// <summary>
		/// Sets the fields that routes and tracks have in both GPX versions.
		/// </summary>
		public static void FillTrack(Track track, string name, string cmt, string desc, string src, string number)
		{
			track.Name = name;
			track.Comment = cmt;
			track.Description = desc;
			track.SourceOfData = src;
			track.TrackNumber = ParseNumber(number);
		}

		/// <summary>
		/// A segment of the given points; an empty one when there are none (null).
		/// </summary>
		public static TrackSegment ReadSegment<T>(T[] points, Func<T, TrackPoint> toTrackPoint)
		{
			var segment = new TrackSegment();
			if (points != null)
			{
				foreach (T point in points)
				{
					segment.AddPoint(toTrackPoint(point));
				}
			}

			return segment;
		}

		/// <summary>
		/// The points, in order, as schema points.
		/// </summary>
		public static T[] WritePoints<T>(IEnumerable<ITrackPoint> points, Func<ITrackPoint, T> toSchemaPoint)
		{
			var schemaPoints = new List<T>();
			foreach (ITrackPoint point in points)
			{
				schemaPoints.Add(toSchemaPoint(point));
			}

			return schemaPoints.ToArray();
		}

		/// <summary>
		/// Writes the serialized data as indented XML; the file is replaced if it exists.
		/// </summary>
		public static void WriteXml(XmlSerializer serializer, object data, string fileName)
		{
			var settings = new XmlWriterSettings { Indent = true };
			using (XmlWriter writer = XmlWriter.Create(fileName, settings))
			{
				serializer.Serialize(writer, data);
			}
		}

		public static int? ParseNumber(string text)
		{
			int value;
			return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : (int?)null;
		}

		public static string ToNumber(int? value)
		{
			return value.HasValue ? value.Value.ToString(CultureInfo.InvariantCulture) : null;
		}
	}
}
