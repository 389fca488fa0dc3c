/*
 * Enumerable list of track points with a count, adding, and nullable start and end times; CA1710
 * is suppressed because the name lacks the Collection suffix.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Valtenor.GpsLibrary.Gpx
{
	[SuppressMessage( "Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix" )]
	public interface ITrackSegment : IEnumerable<ITrackPoint>
	{
		DateTime? EndTime { get; }
		IList<ITrackPoint> Points { get; }
		int PointsCount { get; }
		DateTime? StartTime { get; }

		void AddPoint( ITrackPoint point );
	}
}
