using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Valtenor.GpsLibrary.Gpx
{
	/// <summary>
	/// A continuous span of points of a track (or all the points of a route).
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
	public class TrackSegment : ITrackSegment
	{
		private readonly List<ITrackPoint> points = new List<ITrackPoint>();

		/// <summary>
		/// The time of the last point that has one.
		/// </summary>
		public DateTime? EndTime
		{
			get
			{
				for (int i = points.Count - 1; i >= 0; i--)
				{
					if (points[i].Time.HasValue)
					{
						return points[i].Time;
					}
				}

				return null;
			}
		}

		public IList<ITrackPoint> Points
		{
			get { return points; }
		}

		public int PointsCount
		{
			get { return points.Count; }
		}

		/// <summary>
		/// The time of the first point that has one.
		/// </summary>
		public DateTime? StartTime
		{
			get
			{
				foreach (ITrackPoint point in points)
				{
					if (point.Time.HasValue)
					{
						return point.Time;
					}
				}

				return null;
			}
		}

		public void AddPoint(ITrackPoint point)
		{
			points.Add(point);
		}

		public IEnumerator<ITrackPoint> GetEnumerator()
		{
			return points.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
