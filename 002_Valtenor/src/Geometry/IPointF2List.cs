/*
 * Contract for a float point list that may be closed: points are read by index, visited with or
 * without the index, extracted with polygon and circular flags, or flattened to arrays or to a
 * coordinates string.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Valtenor.Geometry
{
	public interface IPointF2List
	{
		int PointsCount { get; }
		bool IsClosed { get; }

		float[] ToCoordsArray();
		string ToCoordsListString();
		IList<IPointF2> ToPointF2Array();
		IPointF2List Extract( int startingPointIndex, int pointsCount, bool isPolygon, bool skipLastPointIfCircular );
		void ForEachPoint( Action<int, float, float> action );
		void ForEachPoint( Action<float, float> action );
		[SuppressMessage( "Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "1#" )]
		[SuppressMessage( "Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "2#" )]
		void GetPoint( int point, out float x, out float y );
		IPointF2 GetPointF2( int point );
		float GetX( int point );
		float GetY( int point );
	}
}
