/*
 * Downloads the raw wiki text of a page over HTTP. ProvideWikiPage first rewrites the stored URL
 * with ConvertToActionRawUrl. It then downloads with a web client from the factory, wrapped in a
 * FactoryLease that is disposed when the call ends, with a 10-second timeout. A WebException is
 * rethrown as OsmWikiPageLoadException carrying the original URL.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Net;
using Valtenor.Common.Misc;
using Valtenor.Common.Web;

namespace Valtenor.OsmLibrary.OsmWiki
{
  public class HttpOsmWikiPageProvider : IOsmWikiPageProvider
  {
    /// <summary>
    /// Path prefixes recognised as page URLs on the OSM wiki; a matching path is rewritten to the
    /// index.php?title= form.
    /// </summary>
    private static readonly String[] wikiUrlPaths = new[] {"/index.php", "/wiki"};
    private readonly Uri wikiPageUrl;
    private readonly IWebClientFactory webClientFactory;

    #region Constructor

    public HttpOsmWikiPageProvider(Uri wikiPageUrl, IWebClientFactory webClientFactory)
    {
      if (wikiPageUrl == null)
        throw new ArgumentNullException("wikiPageUrl");
      this.wikiPageUrl = wikiPageUrl;
      this.webClientFactory = webClientFactory;
    }

    #endregion

    #region Implementation of IOsmWikiPageProvider

    public Boolean IsCacheable
    {
      get { return true; }
    }

    public Uri WikiPageUrl
    {
      get { return wikiPageUrl; }
    }

    /// <summary>
    /// Only wiki.openstreetmap.org URLs are rewritten, with the host compared without regard to
    /// case; all others come back unchanged. A URL with no query has its page name taken from the
    /// path, so /wiki/Key:highway becomes /index.php?title=Key:highway. A path that matches neither
    /// prefix is returned as it is. UriBuilder.Query returns the query with its leading '?' and
    /// adds one again on assignment, so the Substring(1) keeps it from doubling. The result ends in
    /// index.php?title=Key:highway&amp;action=raw, and an existing query such as ?title=Foo becomes
    /// ?title=Foo&amp;action=raw.
    /// </summary>
    public static Uri ConvertToActionRawUrl(Uri originalUrl)
    {
      if (String.Compare(originalUrl.Host, "wiki.openstreetmap.org", StringComparison.OrdinalIgnoreCase) == 0)
      {
        var newUriBuilder = new UriBuilder(originalUrl);
        if (String.IsNullOrEmpty(newUriBuilder.Query))
        {
          Boolean matchedPath = false;
          foreach (var wikiUrlPath in wikiUrlPaths)
          {
            if (newUriBuilder.Path.StartsWith(wikiUrlPath, StringComparison.OrdinalIgnoreCase))
            {
              // The extra 1 skips the slash after the prefix, so "/wiki/Key:highway" yields
              // "Key:highway".
              var page = newUriBuilder.Path.Substring(wikiUrlPath.Length + 1);
              newUriBuilder.Path = "/index.php";
              newUriBuilder.Query = String.Format(CultureInfo.InvariantCulture, "title={0}", page);
              matchedPath = true;
              break;
            }
          }
          if (!matchedPath)
            return originalUrl;
        }
        newUriBuilder.Query = newUriBuilder.Query.Substring(1) + "&action=raw";
        return newUriBuilder.Uri;
      }
      return originalUrl;
    }

    public String ProvideWikiPage(Boolean useAsyncModeIfPossible)
    {
      var newUrl = ConvertToActionRawUrl(WikiPageUrl);
      using (var webClientLease = new FactoryLease<IWebClient>(webClientFactory.CreateWebClient(), webClientFactory))
      {
        try
        {
          return webClientLease.Obj.DownloadString(newUrl, TimeSpan.FromSeconds(10));
        }
        catch (WebException e)
        {
          // Only WebException is wrapped; other exceptions from the download pass through
          // unchanged.
          throw new OsmWikiPageLoadException(String.Format(CultureInfo.InvariantCulture, "Could not load wiki page from URL '{0}'.", wikiPageUrl), e);
        }
      }
    }

    #endregion

    public override String ToString()
    {
      return wikiPageUrl.ToString();
    }
  }
}
