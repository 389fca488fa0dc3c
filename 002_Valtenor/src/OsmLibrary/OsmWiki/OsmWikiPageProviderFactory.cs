/*
 * Picks a wiki page provider for a source string. A string that parses as an absolute file URI, or
 * that does not parse as an absolute URI at all, is treated as a file path. Relative paths are
 * resolved with rootPath, and rooted paths are used on their own.
 */
using System;
using System.IO;

namespace Valtenor.OsmLibrary.OsmWiki
{
  public sealed class OsmWikiPageProviderFactory
  {
    /// <summary>
    /// The private constructor blocks instances; the class is used only through its static method.
    /// </summary>
    private OsmWikiPageProviderFactory()
    {
    }

    public static IOsmWikiPageProvider GetProvider(String osmWikiPageSource, String rootPath)
    {
      IOsmWikiPageProvider provider = null;
      var isFile = true; //By default file is assumed
      Uri osmWikiPageUrl;
      if (Uri.TryCreate(osmWikiPageSource, UriKind.Absolute, out osmWikiPageUrl))
      {
        isFile = osmWikiPageUrl.IsFile;
        if (!isFile)
          throw new NotImplementedException("TODO");
      }
      if (isFile)
      {
        if (!Path.IsPathRooted(osmWikiPageSource))
          provider = new FileOsmWikiPageProvider(osmWikiPageSource, rootPath);
        else
          provider = new FileOsmWikiPageProvider(osmWikiPageSource);
      }
      return provider;
    }
  }
}
