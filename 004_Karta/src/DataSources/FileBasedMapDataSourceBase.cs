/*
 * Base class for map data sources backed by a file. A non-empty FileName marks the source as
 * saved, and that alone decides whether it can be reloaded and how ToString describes it.
 * Subclasses implement Save and call InvokeSavedEvent afterwards to notify Saved subscribers.
 */
using System;
using System.Collections.Generic;
using Valtenor.Common.Tasks;
using Valtenor.Geometry;

namespace Karta.DataSources
{
  public abstract class FileBasedMapDataSourceBase : MapDataSourceBase, IFileBased
  {
    public abstract string FileName { get; set; }
    public event EventHandler<FileBasedSavedEventArgs> Saved;

    #region Implementation of IFileBased

    public abstract void Save(string destinationFileName, IList<string> generatedFiles);

    #endregion

    protected FileBasedMapDataSourceBase(IMapDataSourceFactory mapDataSourceFactory) : base(mapDataSourceFactory)
    {
    }

    #region Overrides of MapDataSourceBase

    /// <summary>
    /// Reloading needs a file to read from, so a source without a FileName reports false.
    /// </summary>
    public override bool IsReloadable
    {
      get { return this.IsSaved; }
    }
    #endregion

    #region Implementation of IFileBased

    public bool IsSaved
    {
      get { return !string.IsNullOrEmpty(FileName); }
    }

    #endregion

    #region Overrides of Object

    public override string ToString()
    {
      // For example, Description "Image" and FileName "a.png" give "Image ('a.png')"; with no file
      // name the result is "Image (not saved)".
      if (this.IsSaved)
      {
        return String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} ('{1}')", this.Description, this.FileName);
      }
      return String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} (not saved)", this.Description);
    }

    #endregion

    protected void InvokeSavedEvent()
    {
      // Saved is null when nobody has subscribed, and raising it then would throw a
      // NullReferenceException.
      if (this.Saved != null)
      {
        this.Saved(this, new FileBasedSavedEventArgs(this));
      }
    }
  }
}
