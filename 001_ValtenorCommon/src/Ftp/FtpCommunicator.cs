/*
 * Sends one FTP request per call through FtpWebRequest and returns the open response, which the
 * caller must dispose.
 */
namespace Valtenor.Common.Ftp
{
    using System;
    using System.Globalization;
    using System.Net;
    using log4net;

    /// <summary>
    /// <see cref="IFtpCommunicator"/> over <see cref="FtpWebRequest"/> (passive mode).
    /// </summary>
    public class FtpCommunicator : IFtpCommunicator
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(FtpCommunicator));

        /// <inheritdoc/>
        public FtpWebResponse Execute(Uri uri, string method, NetworkCredential credentials, bool binaryMode)
        {
            // The check skips building the message when debug logging is off.
            if (log.IsDebugEnabled)
            {
                log.DebugFormat(CultureInfo.InvariantCulture, "FTP {0} {1}", method, uri);
            }

            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(uri);
            request.Method = method;
            request.UseBinary = binaryMode;
            // Every request uses passive mode.
            request.UsePassive = true;
            // With null credentials the request keeps its defaults, which log on anonymously.
            if (credentials != null)
            {
                request.Credentials = credentials;
            }

            // Failures surface here as a WebException.
            return (FtpWebResponse)request.GetResponse();
        }
    }
}
