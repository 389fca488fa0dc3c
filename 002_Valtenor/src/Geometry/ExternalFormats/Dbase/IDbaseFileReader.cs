/*
 * Contract that reads a dBase database from either a file name or a stream.
 */
using System.IO;

namespace Valtenor.Geometry.ExternalFormats.Dbase
{
	public interface IDbaseFileReader
	{
		DbaseDatabase Read( string fileName );
		DbaseDatabase Read( Stream inputStream );
	}
}
