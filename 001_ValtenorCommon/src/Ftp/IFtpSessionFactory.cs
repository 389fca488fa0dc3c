namespace Valtenor.Common.Ftp
{
    using Valtenor.Common.Misc;

    /// <summary>
    /// Makes FTP sessions.
    /// </summary>
    public interface IFtpSessionFactory : IFactory
    {
        /// <summary>
        /// Opens a session on the channel in the given directory.
        /// </summary>
        /// <param name="channel">The channel to the server.</param>
        /// <param name="remoteDirectory">The starting directory.</param>
        /// <returns>The session.</returns>
        IFtpSession CreateSession(IFtpChannel channel, string remoteDirectory);
    }
}
