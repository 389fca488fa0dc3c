/*
 * Downloads with a per-call timeout and optional cookies by borrowing a WebClientExtended2 from a
 * shared stack. Every public method goes through Use, which pops or creates a client under a lock,
 * sets its timeout and cookies, runs the download delegate and pushes the client back even when
 * the delegate throws. DownloadString decodes the raw bytes with the response charset, and
 * DownloadFile writes to a side file that is renamed only after the download succeeds.
 */
namespace Valtenor.Common.Web
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Net;
    using System.Text;
    using log4net;

    /// <summary>
    /// <see cref="IWebClient"/> that may be used from several threads at once: each call borrows a
    /// <see cref="WebClientExtended2"/> from a pool (making one when none is free) and returns it afterwards.
    /// </summary>
    public class DefaultWebClient : IWebClient, IDisposable
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(DefaultWebClient));
        private readonly IWebConfiguration configuration;
        /// <summary>
        /// Holds the clients not in use and serves as the lock for every pop and push. It only
        /// grows to the largest number of calls that have run at once.
        /// </summary>
        private readonly Stack<WebClientExtended2> freeClients = new Stack<WebClientExtended2>();

        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultWebClient"/> class.
        /// </summary>
        /// <param name="configuration">The web configuration.</param>
        public DefaultWebClient(IWebConfiguration configuration)
        {
            this.configuration = configuration;
        }

        /// <inheritdoc/>
        public string DownloadString(Uri address, TimeSpan timeout)
        {
            // The bytes are fetched and then decoded by DecodeResponseText, so the text follows
            // the charset in the response headers.
            return this.Use(address, timeout, null, client => DecodeResponseText(client, client.DownloadData(address)));
        }

        /// <inheritdoc/>
        public byte[] DownloadData(Uri address, TimeSpan timeout)
        {
            return this.Use(address, timeout, null, client => client.DownloadData(address));
        }

        /// <inheritdoc/>
        public byte[] DownloadData(Uri address, TimeSpan timeout, Cookie[] cookies)
        {
            return this.Use(address, timeout, cookies, client => client.DownloadData(address));
        }

        /// <inheritdoc/>
        public void DownloadData(Uri address, TimeSpan timeout, Action<Stream> streamReader)
        {
            this.Use(address, timeout, null, client =>
            {
                using (Stream stream = client.OpenRead(address))
                {
                    streamReader(stream);
                }

                // The value only satisfies the Func signature of Use and is discarded.
                return true;
            });
        }

        /// <inheritdoc/>
        public void DownloadFile(Uri address, TimeSpan timeout, string fileName)
        {
            // GetFullPath turns a bare file name into a path under the current directory, so
            // GetDirectoryName gives a directory to create, including any missing parents.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(fileName)));

            // The download goes to a side file first, so an interrupted download never leaves a partial
            // file under the real name.
            string partialFileName = fileName + ".part";
            try
            {
                this.Use(address, timeout, null, client =>
                {
                    client.DownloadFile(address, partialFileName);
                    return true;
                });
                // File.Move throws when the target exists, so an older file is deleted first.
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }

                File.Move(partialFileName, fileName);
            }
            finally
            {
                // After a successful move the side file no longer exists; after a failed download
                // this removes the partial data.
                if (File.Exists(partialFileName))
                {
                    File.Delete(partialFileName);
                }
            }
        }

        /// <summary>
        /// Disposes the pooled clients.
        /// </summary>
        public void Dispose()
        {
            lock (this.freeClients)
            {
                while (this.freeClients.Count > 0)
                {
                    this.freeClients.Pop().Dispose();
                }
            }
        }

        /// <summary>
        /// Decodes text by the charset of the response's Content-Type, UTF-8 when none is given.
        /// </summary>
        private static string DecodeResponseText(WebClient client, byte[] data)
        {
            Encoding encoding = Encoding.UTF8;
            string contentType = client.ResponseHeaders != null ? client.ResponseHeaders[HttpResponseHeader.ContentType] : null;
            if (contentType != null)
            {
                // Example: "text/html; charset=\"utf-8\"" splits into "text/html" and "
                // charset=\"utf-8\"", and trimming and stripping the quotes leaves utf-8. When
                // several charset parts appear, the last recognised one wins.
                foreach (string part in contentType.Split(';'))
                {
                    string trimmed = part.Trim();
                    if (trimmed.StartsWith("charset=", StringComparison.OrdinalIgnoreCase))
                    {
                        try
                        {
                            encoding = Encoding.GetEncoding(trimmed.Substring("charset=".Length).Trim('"'));
                        }
                        catch (ArgumentException)
                        {
                            // The encoding stays as it was, which is UTF-8 unless an earlier part
                            // already set one.
                            log.WarnFormat(CultureInfo.InvariantCulture, "Unknown charset in '{0}', using UTF-8.", contentType);
                        }
                    }
                }
            }

            return encoding.GetString(data);
        }

        private T Use<T>(Uri address, TimeSpan timeout, Cookie[] cookies, Func<WebClientExtended2, T> download)
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat(CultureInfo.InvariantCulture, "Downloading '{0}' (timeout {1}).", address, timeout);
            }

            WebClientExtended2 client;
            lock (this.freeClients)
            {
                // Takes the most recently returned client. When none is free a new one is made, so
                // two calls never share a client at the same time.
                client = this.freeClients.Count > 0 ? this.freeClients.Pop() : new WebClientExtended2(this.configuration);
            }

            try
            {
                // Both settings are written on every borrow because a pooled client keeps whatever
                // the previous call set.
                client.Timeout = timeout;
                client.Cookies = cookies;
                return download(client);
            }
            finally
            {
                // Clearing the cookies means an idle pooled client holds no reference to the last
                // caller's cookies.
                client.Cookies = null;
                lock (this.freeClients)
                {
                    this.freeClients.Push(client);
                }
            }
        }
    }
}
