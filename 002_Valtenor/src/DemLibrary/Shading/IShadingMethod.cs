/*
 * Pixel shader contract that takes shading parameters and returns a colour from elevation, aspect
 * and slope.
 */
using System.Drawing;

namespace Valtenor.DemLibrary.Shading
{
	public interface IShadingMethod : IReliefPixelShader
	{
		void Initialize( ShadingParameters parameters );
		Color CalculateColor( double elevation, double aspect, double slope );
	}
}
