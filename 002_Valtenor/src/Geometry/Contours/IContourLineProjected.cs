/*
 * Contour line with float points and a length; label positions are analysed for a label length and
 * buffer, then queried by index for point, tangent and straightness, and cropping returns a list
 * of lines.
 */
using System.Collections.Generic;

namespace Valtenor.Geometry.Contours
{
	public interface IContourLineProjected : IContourLine
	{
		float Length { get; }
		int TotalLabelPositions { get; }
		IPointF2List PointsF { get; }

		void AnalyzeLabelPositions( float labelLength, float labelBuffer );
		IList<IContourLineProjected> Crop( Bounds2 cropBounds );
		float GetStraightnessForLabelPoint( int pointIndex );
		float GetTangentAngleAt( int pointIndex );
		IPointF2 GetPointAt( int pointIndex );
	}
}
