namespace Valtenor.Common.Web
{
    using System;

    /// <summary>
    /// Settings applied to every web request.
    /// </summary>
    public interface IWebConfiguration
    {
        /// <summary>
        /// Gets the User-Agent header value.
        /// </summary>
        string UserAgent { get; }

        /// <summary>
        /// Gets how long each read from a response stream may take.
        /// </summary>
        TimeSpan ReadWriteTimeout { get; }
    }
}
