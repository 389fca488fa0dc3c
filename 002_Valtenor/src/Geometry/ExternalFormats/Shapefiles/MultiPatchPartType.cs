/*
 * Six multipatch part kinds, whose implicit values run from 0 to 5 in declaration order.
 */
namespace Valtenor.Geometry.ExternalFormats.Shapefiles
{
	public enum MultiPatchPartType
	{
		TriangleStrip,
		TriangleFan,
		OuterRing,
		InnerRing,
		FirstRing,
		Ring
	}
}
