/*
 * Contract that writes a ShapefileFile to a named file.
 */
namespace Valtenor.Geometry.ExternalFormats.Shapefiles
{
	public interface IShapefileWriter
	{
		void Write( ShapefileFile shapefile, string fileName );
	}
}
