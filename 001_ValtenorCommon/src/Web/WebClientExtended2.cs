namespace Valtenor.Common.Web
{
    using System;
    using System.Net;
    using System.Threading;

    /// <summary>
    /// <see cref="WebClient"/> whose requests get the configured User-Agent and read timeout, and the timeout
    /// and cookies set on the client. Like any WebClient it serves one call at a time, so
    /// <see cref="DefaultWebClient"/> keeps a pool of them.
    /// </summary>
    public class WebClientExtended2 : WebClient
    {
        private readonly IWebConfiguration configuration;

        /// <summary>
        /// Initializes a new instance of the <see cref="WebClientExtended2"/> class.
        /// </summary>
        /// <param name="configuration">The web configuration.</param>
        public WebClientExtended2(IWebConfiguration configuration)
        {
            this.configuration = configuration;
            this.Timeout = configuration.ReadWriteTimeout;
        }

        /// <summary>
        /// Gets or sets how long the next requests wait for the response.
        /// </summary>
        public TimeSpan Timeout { get; set; }

        /// <summary>
        /// Gets or sets the cookies sent with the next requests (null for none).
        /// </summary>
        public Cookie[] Cookies { get; set; }

        /// <summary>
        /// Applies the timeouts, cookies and User-Agent to the request.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <returns>The request.</returns>
        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest request = base.GetWebRequest(address);
            request.Timeout = ToMilliseconds(this.Timeout);

            HttpWebRequest httpRequest = request as HttpWebRequest;
            if (httpRequest != null)
            {
                httpRequest.ReadWriteTimeout = ToMilliseconds(this.configuration.ReadWriteTimeout);
                httpRequest.UserAgent = this.configuration.UserAgent;
                if (this.Cookies != null && this.Cookies.Length > 0)
                {
                    CookieContainer container = new CookieContainer();
                    foreach (Cookie cookie in this.Cookies)
                    {
                        // A cookie without a domain is sent to the requested host.
                        if (string.IsNullOrEmpty(cookie.Domain))
                        {
                            container.Add(address, cookie);
                        }
                        else
                        {
                            container.Add(cookie);
                        }
                    }

                    httpRequest.CookieContainer = container;
                }
            }

            return request;
        }

        private static int ToMilliseconds(TimeSpan timeout)
        {
            if (timeout == System.Threading.Timeout.InfiniteTimeSpan || timeout.TotalMilliseconds >= int.MaxValue)
            {
                return System.Threading.Timeout.Infinite;
            }

            return (int)timeout.TotalMilliseconds;
        }
    }
}
