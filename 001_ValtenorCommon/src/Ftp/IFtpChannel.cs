namespace Valtenor.Common.Ftp
{
    using System.Collections.Generic;

    /// <summary>
    /// Access to one FTP server with one set of credentials.
    /// </summary>
    public interface IFtpChannel
    {
        /// <summary>
        /// Gets the server host name.
        /// </summary>
        string RemoteHost { get; }

        /// <summary>
        /// Lists the names of the entries of a server directory.
        /// </summary>
        /// <param name="remoteDirectory">The directory path on the server.</param>
        /// <returns>The entry names.</returns>
        IList<string> ListDirectory(string remoteDirectory);

        /// <summary>
        /// Downloads a file from the server.
        /// </summary>
        /// <param name="remoteFilePath">The file path on the server.</param>
        /// <param name="localFileName">The local file to write.</param>
        /// <param name="binaryMode">Whether to transfer in binary mode (text mode may change line ends).</param>
        void DownloadFile(string remoteFilePath, string localFileName, bool binaryMode);
    }
}
