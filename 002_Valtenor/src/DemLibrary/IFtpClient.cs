/*
 * Contract that logs on to a remote host and directory and returns a session.
 */
namespace Valtenor.DemLibrary
{
	public interface IFtpClient
	{
		IFtpClientSession LogOn( string remoteHost, string remoteDir );
	}
}
