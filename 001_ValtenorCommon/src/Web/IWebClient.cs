namespace Valtenor.Common.Web
{
    using System;
    using System.IO;
    using System.Net;

    /// <summary>
    /// Downloads from the web, each call with its own timeout.
    /// </summary>
    public interface IWebClient
    {
        /// <summary>
        /// Downloads the resource as text.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <param name="timeout">How long to wait for the response.</param>
        /// <returns>The text.</returns>
        string DownloadString(Uri address, TimeSpan timeout);

        /// <summary>
        /// Downloads the resource as bytes.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <param name="timeout">How long to wait for the response.</param>
        /// <returns>The contents.</returns>
        byte[] DownloadData(Uri address, TimeSpan timeout);

        /// <summary>
        /// Downloads the resource as bytes, sending the cookies with the request.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <param name="timeout">How long to wait for the response.</param>
        /// <param name="cookies">The cookies to send.</param>
        /// <returns>The contents.</returns>
        byte[] DownloadData(Uri address, TimeSpan timeout, Cookie[] cookies);

        /// <summary>
        /// Downloads the resource and hands the response stream to the reader.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <param name="timeout">How long to wait for the response.</param>
        /// <param name="streamReader">Reads the stream; the stream is closed after it returns.</param>
        void DownloadData(Uri address, TimeSpan timeout, Action<Stream> streamReader);

        /// <summary>
        /// Downloads the resource into a file (the file appears only when the download is complete).
        /// </summary>
        /// <param name="address">The address.</param>
        /// <param name="timeout">How long to wait for the response.</param>
        /// <param name="fileName">The file to write.</param>
        void DownloadFile(Uri address, TimeSpan timeout, string fileName);
    }
}
