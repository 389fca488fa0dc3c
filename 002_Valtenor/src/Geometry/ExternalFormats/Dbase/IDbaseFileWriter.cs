/*
 * Contract that writes a dBase database to a named file.
 */
namespace Valtenor.Geometry.ExternalFormats.Dbase
{
	public interface IDbaseFileWriter
	{
		void Write( DbaseDatabase db, string fileName );
	}
}
