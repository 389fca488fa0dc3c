/*
 * Contract that lists file names in a server directory and downloads one of them as bytes.
 */
using System.Collections.Generic;

namespace Valtenor.DemLibrary.Srtm
{
	public interface ISrtmServerClient
	{
		IList<string> ListFiles( string directory );
		byte[] DownloadFile( string directory, string fileName );
	}
}
