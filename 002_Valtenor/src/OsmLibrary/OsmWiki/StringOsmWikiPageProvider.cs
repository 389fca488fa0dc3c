/*
 * Hands back the text given at construction, unchanged, on every request, and reports itself as
 * not cacheable.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Valtenor.OsmLibrary.OsmWiki
{
  [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "string")]
  public class StringOsmWikiPageProvider : IOsmWikiPageProvider
  {
    private String wikiString;

    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "string")]
    public StringOsmWikiPageProvider(String wikiString)
    {
      this.wikiString = wikiString;
    }

    #region Implementation of IOsmWikiPageProvider

    /// <summary>
    /// The text lives only in this instance, so callers are told not to cache it.
    /// </summary>
    public Boolean IsCacheable
    {
      get { return false; }
    }

    public String ProvideWikiPage(Boolean useAsyncModeIfPossible)
    {
      return wikiString;
    }

    #endregion
  }
}
