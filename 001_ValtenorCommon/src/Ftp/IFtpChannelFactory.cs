namespace Valtenor.Common.Ftp
{
    using System.Net;
    using Valtenor.Common.Misc;

    /// <summary>
    /// Makes FTP channels.
    /// </summary>
    public interface IFtpChannelFactory : IFactory
    {
        /// <summary>
        /// Makes a channel to the server.
        /// </summary>
        /// <param name="remoteHost">The server host name.</param>
        /// <param name="credentials">The credentials, or null for an anonymous log-on.</param>
        /// <returns>The channel.</returns>
        IFtpChannel CreateChannel(string remoteHost, NetworkCredential credentials);
    }
}
