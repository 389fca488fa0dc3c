/*
 * Contract that reads a shapefile from a file name into a ShapefileFile.
 */
namespace Valtenor.Geometry.ExternalFormats.Shapefiles
{
	public interface IShapefileReader
	{
		ShapefileFile Read( string fileName );
	}
}
