/*
 * Serves OSM wiki wikitext from a file on disk. The path is fixed at construction, optionally
 * joined to a root path, and each call to ProvideWikiPage reads the whole file again as UTF-8. I/O
 * and access errors are turned into OsmWikiPageLoadException, with the path in the message and the
 * original error kept as inner exception.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace Valtenor.OsmLibrary.OsmWiki
{
  /// <summary>
  /// Serves a wiki page saved in a (UTF-8) file. A relative path is resolved against the root path.
  /// </summary>
  public class FileOsmWikiPageProvider : IOsmWikiPageProvider
  {
    private readonly String filePath;

    public FileOsmWikiPageProvider(String path)
    {
      if (path == null)
        throw new ArgumentNullException("path");
      filePath = path;
    }

    public FileOsmWikiPageProvider(String path, String rootPath)
    {
      if (path == null)
        throw new ArgumentNullException("path");
      // A null root leaves the path as given; Path.Combine returns the second argument unchanged
      // when it is rooted, so the root only affects relative paths.
      filePath = rootPath == null ? path : Path.Combine(rootPath, path);
    }

    public String FilePath
    {
      get { return filePath; }
    }

    #region Implementation of IOsmWikiPageProvider

    public Boolean IsCacheable
    {
      get { return true; }
    }

    public String ProvideWikiPage(Boolean useAsyncModeIfPossible)
    {
      try
      {
        return File.ReadAllText(filePath, Encoding.UTF8);
      }
      catch (IOException e)
      {
        throw new OsmWikiPageLoadException(String.Format(CultureInfo.InvariantCulture, "Could not load wiki page from file '{0}'.", filePath), e);
      }
      catch (UnauthorizedAccessException e)
      {
        throw new OsmWikiPageLoadException(String.Format(CultureInfo.InvariantCulture, "Could not load wiki page from file '{0}'.", filePath), e);
      }
    }

    #endregion

    public override String ToString()
    {
      return filePath;
    }
  }
}
