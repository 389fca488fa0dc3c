using System;
using System.Diagnostics.CodeAnalysis;

namespace Valtenor.Geometry.Algorithms.Polylines.Analysis
{
	/// <summary>
	/// Measures a polyline once, so later queries by length along it are cheap.
	/// </summary>
	public interface IPolylineAnalysis
	{
		/// <summary>
		/// Points, lengths and angles are filled in by AnalyzePolyline.
		/// </summary>
		IPointF2List Points { get; }
		bool IsClosed { get; }
		float PolylineLength { get; }
		int SegmentsCount { get; }
		[SuppressMessage( "Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays" )]
		float[] SegmentAngles { get; }
		[SuppressMessage( "Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays" )]
		float[] SegmentLengths { get; }

		/// <summary>
		/// Call first; the other members read the results of this call.
		/// </summary>
		void AnalyzePolyline( IPointF2List points );
		IPolylineWalker CreateWalker();
		/// <summary>
		/// The position is a distance from the start of the polyline.
		/// </summary>
		float GetAngleForPosition( float position );
		float GetSegmentLength( int segment );
		/// <summary>
		/// The action gets x, y and the angle at the middle point of the polyline.
		/// </summary>
		void OnCenterPoint( Action<float, float, float> pointAction );
		/// <summary>
		/// Starting at startOffset, calls the action every skipValue units along the line with x, y
		/// and angle.
		/// </summary>
		void OnPoints( float startOffset, float skipValue, Action<float, float, float> pointAction );
	}

	/// <summary>
	/// Represents pluggable polyline walkers. A polyline walker is an object that walks along a polyline over an
	/// arbitrary path. While moving along or jumping up on the polyline, the polyline walker can supply us with information
	/// about where we are on the polyline at that point. As we are walking along a polyline, we are always in a single
	/// location denoted by a single point we are currently located at (i.e. the polyline walker's CurrentPoint). That
	/// location can also be expressed as an offset from the start of the polyline - for example, location point 21.4m, meaning
	/// that we are waking along the polyline that is so for 21.4 metres where we approach the startpoint of the polyline. Since
	/// a polyline consists of segments, a single polyline offset can be decomposed to a segment index that denotes the
	/// segment at which the polyline walker is currently, the offset of the polyline walker from the segment startpoint and
	/// the offset of the polyline walker from the polyline startpoint. 
	/// </summary>
	public interface IPolylineWalker
	{
		float CurrentAngle { get; }
		float CurrentOffsetWithinSegment { get; }
		PointF2 CurrentPoint { get; }
		float CurrentOffset { get; }
		int CurrentSegment { get; }
		float LengthLeftOnSegment { get; }

		/// <summary>
		/// Moves relative to the current offset.
		/// </summary>
		void MoveBy( float delta );
		/// <summary>
		/// Moves to an absolute distance from the start.
		/// </summary>
		void MoveTo( float offset );
	}
}
