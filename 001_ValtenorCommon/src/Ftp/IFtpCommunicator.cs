namespace Valtenor.Common.Ftp
{
    using System;
    using System.Net;

    /// <summary>
    /// Sends single FTP requests.
    /// </summary>
    public interface IFtpCommunicator
    {
        /// <summary>
        /// Sends a request and returns the server's response.
        /// </summary>
        /// <param name="uri">The ftp:// address of the file or directory.</param>
        /// <param name="method">The FTP method (a <see cref="WebRequestMethods.Ftp"/> value).</param>
        /// <param name="credentials">The credentials, or null for an anonymous log-on.</param>
        /// <param name="binaryMode">Whether data is transferred in binary (not text) mode.</param>
        /// <returns>The response; the caller disposes it.</returns>
        FtpWebResponse Execute(Uri uri, string method, NetworkCredential credentials, bool binaryMode);
    }
}
