using System;

namespace Valtenor.OsmLibrary.OsmWiki
{
  /// <summary>
  /// Provides the wikitext of an OSM wiki page.
  /// </summary>
  public interface IOsmWikiPageProvider
  {
    /// <summary>
    /// Whether the page may be cached.
    /// </summary>
    Boolean IsCacheable { get; }

    /// <summary>
    /// Returns the wikitext; throws <see cref="OsmWikiPageLoadException"/> if it cannot be loaded.
    /// </summary>
    String ProvideWikiPage(Boolean useAsyncModeIfPossible);
  }
}
