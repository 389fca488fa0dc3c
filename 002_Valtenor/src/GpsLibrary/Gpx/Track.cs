using System.Collections.Generic;
using System.Globalization;
using Valtenor.Geometry;
using Valtenor.OsmLibrary.Features;

namespace Valtenor.GpsLibrary.Gpx
{
	/// <summary>
	/// A GPX track (recorded, in segments) or route (planned, one segment of route points). As a
	/// polyline its points are those of all its segments in order. The GPX element names (name,
	/// cmt, desc, src, type, number) can be read as tags.
	/// </summary>
	public class Track : ITrack
	{
		private readonly List<Link> links = new List<Link>();
		private readonly List<ITrackSegment> segments = new List<ITrackSegment>();
		private FeatureElementInfo elementInfo;

		public Track(TrackType trackType)
		{
			TrackType = trackType;
		}

		public string Comment { get; set; }
		public string Description { get; set; }
		public string Name { get; set; }
		public string SourceOfData { get; set; }
		public int? TrackNumber { get; set; }
		public TrackType TrackType { get; set; }
		public string TrackTypeString { get; set; }

		public IList<Link> Links
		{
			get { return links; }
		}

		public IList<ITrackSegment> Segments
		{
			get { return segments; }
		}

		public int SegmentsCount
		{
			get { return segments.Count; }
		}

		public bool IsSegmented
		{
			get { return segments.Count > 1; }
		}

		public bool IsRoute
		{
			get { return TrackType == TrackType.PlannedRoute; }
		}

		public void AddSegment(ITrackSegment segment)
		{
			segments.Add(segment);
		}

		#region IFeaturePolylineElement Members
		public IPointD2List Points
		{
			get
			{
				var points = new PointD2List();
				foreach (ITrackSegment segment in segments)
				{
					foreach (ITrackPoint point in segment.Points)
					{
						points.AddPoint(point.Location.X, point.Location.Y);
					}
				}

				return points;
			}
		}

		/// <summary>
		/// Not set when the track has no points.
		/// </summary>
		public Bounds2 Bounds
		{
			get
			{
				var bounds = new Bounds2();
				foreach (ITrackSegment segment in segments)
				{
					foreach (ITrackPoint point in segment.Points)
					{
						bounds.ExtendToCover(point.Location.X, point.Location.Y);
					}
				}

				return bounds;
			}
		}

		public FeatureElementInfo ElementInfo
		{
			get
			{
				if (elementInfo == null)
				{
					elementInfo = new FeatureElementInfo(IsRoute ? "gpx route" : "gpx track", this);
				}

				return elementInfo;
			}
		}
		#endregion

		#region ITaggedObject Members
		public bool HasTag(string key)
		{
			return GetTagValue(key) != null;
		}

		public string GetTagValue(string key)
		{
			switch (key)
			{
				case "name":
					return Name;
				case "cmt":
					return Comment;
				case "desc":
					return Description;
				case "src":
					return SourceOfData;
				case "type":
					return TrackTypeString;
				case "number":
					return TrackNumber.HasValue ? TrackNumber.Value.ToString(CultureInfo.InvariantCulture) : null;
				default:
					return null;
			}
		}
		#endregion
	}
}
