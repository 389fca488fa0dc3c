/*
 * Equatable float point contract that can add or subtract another point.
 */
using System;

namespace Valtenor.Geometry
{
	public interface IPointF2 : IEquatable<IPointF2>
	{
		float X { get; }
		float Y { get; }

		IPointF2 Add( IPointF2 point );
		IPointF2 Subtract( IPointF2 point );
	}
}
