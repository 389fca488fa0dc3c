/*
 * Pixel shader contract that maps one elevation value to an integer colour.
 */
namespace Valtenor.DemLibrary.Shading
{
	public interface IElevationColoringMethod : IReliefPixelShader
	{
		int CalculateColor( double elevation );
	}
}
