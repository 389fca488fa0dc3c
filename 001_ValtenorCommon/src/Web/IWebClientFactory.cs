namespace Valtenor.Common.Web
{
    using Valtenor.Common.Misc;

    /// <summary>
    /// Makes web clients; a client is handed back through <see cref="IFactory.Destroy"/> after use.
    /// </summary>
    public interface IWebClientFactory : IFactory
    {
        /// <summary>
        /// Makes (or takes from the pool) a web client.
        /// </summary>
        /// <returns>The web client.</returns>
        IWebClient CreateWebClient();
    }
}
