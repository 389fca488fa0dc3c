namespace Valtenor.Common.Ftp
{
    using System;

    /// <summary>
    /// Work in a current directory of an FTP server, with a chosen transfer mode; dispose it when done.
    /// </summary>
    public interface IFtpSession : IDisposable
    {
        /// <summary>
        /// Gets the current directory on the server.
        /// </summary>
        string CurrentDirectory { get; }

        /// <summary>
        /// Changes the current directory (a path starting with '/' is absolute, others are relative; ".."
        /// goes up).
        /// </summary>
        /// <param name="remoteDirectory">The directory.</param>
        void ChangeDirectory(string remoteDirectory);

        /// <summary>
        /// Sets the transfer mode.
        /// </summary>
        /// <param name="binaryMode"><c>true</c> for binary, <c>false</c> for text mode.</param>
        void SetBinaryMode(bool binaryMode);

        /// <summary>
        /// Lists the names in the current directory that match the filter ('*' and '?' wildcards).
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <returns>The matching names.</returns>
        string[] GetFileList(string filter);

        /// <summary>
        /// Downloads a file of the current directory.
        /// </summary>
        /// <param name="remoteFileName">The file name (or path relative to the current directory).</param>
        /// <param name="localFileName">The local file to write.</param>
        void DownloadFile(string remoteFileName, string localFileName);
    }
}
