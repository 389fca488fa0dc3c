/*
 * Deep-cloneable contract for a list of double points that may be closed: points are read by
 * index, visited through callbacks with or without the index or over a start and length range,
 * extracted as a sub-list, or flattened to coordinate or point arrays.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Valtenor.Common;

namespace Valtenor.Geometry
{
	public interface IPointD2List : IDeepCloneable
	{
		int PointsCount { get; }
		bool IsClosed { get; }

		double[] ToCoordsArray();
		IList<IPointD2> ToPointD2Array();
		IPointD2List Extract( int startingPointIndex, int pointsCount );
		void ForEachPoint( Action<int, double, double> action );
		void ForEachPoint( Action<int, double, double> action, int startIndex, int length );
		void ForEachPoint( Action<double, double> action );
		[SuppressMessage( "Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "1#" )]
		[SuppressMessage( "Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "2#" )]
		void GetPoint( int point, out double x, out double y );
		IPointD2 GetPointD2( int point );
		double GetX( int point );
		double GetY( int point );
	}
}
