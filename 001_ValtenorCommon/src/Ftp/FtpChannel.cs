namespace Valtenor.Common.Ftp
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;

    /// <summary>
    /// <see cref="IFtpChannel"/> that sends its requests through an <see cref="IFtpCommunicator"/>.
    /// </summary>
    public class FtpChannel : IFtpChannel
    {
        private readonly string remoteHost;
        private readonly NetworkCredential credentials;
        private readonly IFtpCommunicator communicator;

        /// <summary>
        /// Initializes a new instance of the <see cref="FtpChannel"/> class.
        /// </summary>
        /// <param name="remoteHost">The server host name (optionally with ":port").</param>
        /// <param name="credentials">The credentials, or null for an anonymous log-on.</param>
        /// <param name="communicator">Sends the requests.</param>
        public FtpChannel(string remoteHost, NetworkCredential credentials, IFtpCommunicator communicator)
        {
            this.remoteHost = remoteHost;
            this.credentials = credentials;
            this.communicator = communicator;
        }

        /// <inheritdoc/>
        public string RemoteHost
        {
            get { return this.remoteHost; }
        }

        /// <inheritdoc/>
        public IList<string> ListDirectory(string remoteDirectory)
        {
            // The trailing slash makes the server list the directory's contents.
            Uri uri = this.BuildUri(remoteDirectory.TrimEnd('/') + "/");
            List<string> names = new List<string>();
            using (FtpWebResponse response = this.communicator.Execute(uri, WebRequestMethods.Ftp.ListDirectory, this.credentials, false))
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Length > 0)
                    {
                        // Some servers list entries with their directory path; only the name is kept.
                        names.Add(line.Substring(line.LastIndexOf('/') + 1));
                    }
                }
            }

            return names;
        }

        /// <inheritdoc/>
        public void DownloadFile(string remoteFilePath, string localFileName, bool binaryMode)
        {
            Uri uri = this.BuildUri(remoteFilePath);
            using (FtpWebResponse response = this.communicator.Execute(uri, WebRequestMethods.Ftp.DownloadFile, this.credentials, binaryMode))
            using (Stream responseStream = response.GetResponseStream())
            using (FileStream fileStream = new FileStream(localFileName, FileMode.Create, FileAccess.Write))
            {
                responseStream.CopyTo(fileStream);
            }
        }

        private Uri BuildUri(string remotePath)
        {
            return new Uri("ftp://" + this.remoteHost + "/" + remotePath.TrimStart('/'));
        }
    }
}
