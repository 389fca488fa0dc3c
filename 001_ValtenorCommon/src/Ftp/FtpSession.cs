/*
 * Keeps the current directory and transfer mode on the client and turns each call into a full
 * server path for the channel. The constructor starts at "/" and then applies the given directory,
 * so a relative start is resolved against the root. Dispose only sets a flag. After it,
 * ChangeDirectory, GetFileList and DownloadFile throw ObjectDisposedException, but SetBinaryMode
 * still works.
 */
namespace Valtenor.Common.Ftp
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;

    /// <summary>
    /// <see cref="IFtpSession"/> over an <see cref="IFtpChannel"/>. FtpWebRequest opens a connection per
    /// request, so the current directory and mode are kept here and applied to each request.
    /// </summary>
    public class FtpSession : IFtpSession
    {
        private readonly IFtpChannel channel;
        private string currentDirectory;
        /// <summary>
        /// Transfers are binary until SetBinaryMode(false) is called.
        /// </summary>
        private bool binaryMode = true;
        private bool closed;

        /// <summary>
        /// Initializes a new instance of the <see cref="FtpSession"/> class.
        /// </summary>
        /// <param name="channel">The channel to the server.</param>
        /// <param name="remoteDirectory">The starting directory.</param>
        public FtpSession(IFtpChannel channel, string remoteDirectory)
        {
            this.channel = channel;
            this.currentDirectory = "/";
            // A null starting directory means the root.
            this.ChangeDirectory(remoteDirectory ?? "/");
        }

        /// <inheritdoc/>
        public string CurrentDirectory
        {
            get { return this.currentDirectory; }
        }

        /// <inheritdoc/>
        public void ChangeDirectory(string remoteDirectory)
        {
            this.EnsureOpen();
            // An absolute path starts from an empty list. A relative one starts from the segments
            // of the current directory.
            List<string> parts = remoteDirectory.StartsWith("/", StringComparison.Ordinal)
                ? new List<string>()
                : this.currentDirectory.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).ToList();

            foreach (string part in remoteDirectory.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (part == "..")
                {
                    // ".." at the root is ignored, so "/" stays "/".
                    if (parts.Count > 0)
                    {
                        parts.RemoveAt(parts.Count - 1);
                    }
                }
                else if (part != ".")
                {
                    parts.Add(part);
                }
            }

            // Trace: current "/a/b" with "../c/./d" gives [a,b] → [a] → [a,c] → [a,c,d] →
            // "/a/c/d". Repeated slashes vanish because empty entries are dropped.
            this.currentDirectory = "/" + string.Join("/", parts);
        }

        /// <inheritdoc/>
        public void SetBinaryMode(bool binaryMode)
        {
            // The new mode applies to the next download.
            this.binaryMode = binaryMode;
        }

        /// <inheritdoc/>
        public string[] GetFileList(string filter)
        {
            this.EnsureOpen();
            // Escape turns "*" into "\*" and "?" into "\?", which are then replaced. "*.TXT"
            // becomes "^.*\.TXT$" and matches "a.txt" regardless of case. An empty or null filter
            // matches every name.
            Regex filterRegex = new Regex(
                "^" + Regex.Escape(string.IsNullOrEmpty(filter) ? "*" : filter).Replace(@"\*", ".*").Replace(@"\?", ".") + "$",
                RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
            return this.channel.ListDirectory(this.currentDirectory).Where(name => filterRegex.IsMatch(name)).ToArray();
        }

        /// <inheritdoc/>
        public void DownloadFile(string remoteFileName, string localFileName)
        {
            this.EnsureOpen();
            string remotePath = remoteFileName.StartsWith("/", StringComparison.Ordinal)
                ? remoteFileName
                : this.currentDirectory.TrimEnd('/') + "/" + remoteFileName;
            this.channel.DownloadFile(remotePath, localFileName, this.binaryMode);
        }

        /// <summary>
        /// Ends the session; later calls fail.
        /// </summary>
        public void Dispose()
        {
            // No connection is held, so closing only blocks later calls, and repeated calls are
            // harmless.
            this.closed = true;
        }

        private void EnsureOpen()
        {
            if (this.closed)
            {
                throw new ObjectDisposedException(typeof(FtpSession).Name);
            }
        }
    }
}
