namespace Valtenor.DemLibrary
{
	/// <summary>
	/// A plain FTP client on the framework's FtpWebRequest, logging on anonymously.
	/// </summary>
	public class RundownOldFtpClient : IFtpClient
	{
		/// <summary>
		/// remoteHost is a host name or an ftp:// URL; the session starts in remoteDir.
		/// </summary>
		public IFtpClientSession LogOn(string remoteHost, string remoteDir)
		{
			return new RundownOldFtpClientSession(remoteHost, remoteDir);
		}
	}
}
