/*
 * Disposable FTP session contract: change directory, list files by a filter, set binary mode,
 * download to a local file, and close.
 */
using System;

namespace Valtenor.DemLibrary
{
	public interface IFtpClientSession : IDisposable
	{
		void ChangeDirectory( string remoteDir );
		void Close();
		void DownloadFile( string remoteFileName, string localFileName );
		string[] GetFileList( string filter );
		void SetBinaryMode( bool binaryMode );
	}
}
