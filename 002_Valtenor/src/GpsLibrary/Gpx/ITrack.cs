/*
 * Tagged polyline-feature contract for a GPX track or route: names, comments, links, an optional
 * number, a type both as enum and as string, and a segment list that grows through AddSegment.
 */
using System.Collections.Generic;
using Valtenor.Geometry;
using Valtenor.OsmLibrary;
using Valtenor.OsmLibrary.Features;

namespace Valtenor.GpsLibrary.Gpx
{
	public interface ITrack : IFeaturePolylineElement, ITaggedObject
	{
		string Comment { get; set; }
		string Description { get; set; }
		IList<Link> Links { get; }
		string Name { get; set; }
		IList<ITrackSegment> Segments { get; }
		int SegmentsCount { get; }
		string SourceOfData { get; set; }
		int? TrackNumber { get; set; }
		TrackType TrackType { get; set; }
		string TrackTypeString { get; set; }
		bool IsSegmented { get; }
		bool IsRoute { get; }

		void AddSegment( ITrackSegment segment );
	}
}
