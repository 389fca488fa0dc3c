/*
 * Map data source backed by one bitmap raster that carries its own file name. FileName reads and
 * writes the raster's FileName, so IsSaved and reloadability follow whatever name the raster
 * holds. Reload replaces the raster with a fresh read of that file and raises a source update.
 * Save stores the raster under a new name with default settings and raises Saved. Layers are
 * created through the injected factory, and disposing releases the raster.
 */
using System;
using System.Collections.Generic;
using Valtenor.Common.Tasks;
using Valtenor.Geometry;
using Valtenor.Rasters;

namespace Karta.DataSources
{
  public class ImageMapDataSource : FileBasedMapDataSourceBase
  {
    #region Fields

    private readonly IMapDataLayerFactory layerFactory;
    private IBitmapRaster image;
    private readonly IBitmapRasterFileLoader bitmapRasterFileLoader;
    private readonly IBitmapRasterFileSaver bitmapRasterFileSaver;

    #endregion

    public ImageMapDataSource(IBitmapRaster image, IBitmapRasterFileLoader bitmapRasterFileLoader, IBitmapRasterFileSaver bitmapRasterFileSaver, IMapDataSourceFactory mapDataSourceFactory, IMapDataLayerFactory layerFactory) : base(mapDataSourceFactory)
    {
      this.image = image;
      this.bitmapRasterFileLoader = bitmapRasterFileLoader;
      this.bitmapRasterFileSaver = bitmapRasterFileSaver;
      this.layerFactory = layerFactory;
    }

    #region Overrides of MapDataSourceBase

    public override BoundingBox BoundingBox
    {
      get
      {
        // The extent comes straight from the current raster, so it changes when Reload swaps in a
        // new image.
        return image.RasterBbox;
      }
    }

    #endregion

    #region Implementation of IFileBased

    public override string FileName
    {
      get
      {
        return this.image.FileName;
      }
      set
      {
        this.image.FileName = value;
      }
    }

    #endregion

    #region Properties

    public IBitmapRaster Image
    {
      get
      {
        return this.image;
      }
    }

    public override string Description
    {
      get
      {
        return "Image";
      }
    }

    #endregion

    #region Overrides of MapDataSourceBase

    public override IMapDataLayer CreateLayer()
    {
      return this.layerFactory.CreateImageLayer(this);
    }

    public override void Reload(ITaskExecutionContext taskExecutionContext)
    {
      if (!this.IsSaved)
      {
        throw new InvalidOperationException("The Bitmap source is not tied to a file and so cannot be reloaded.");
      }

      taskExecutionContext.Write("Reloading bitmap {0}", this.FileName);

      // The path is read before the raster is disposed, so the reload does not depend on the
      // disposed object.
      var oldFileName = this.image.FileName;
      this.image.Dispose();
      // The loader's result is cast to IBitmapRaster, and any other returned type throws
      // InvalidCastException.
      this.image = (IBitmapRaster)this.bitmapRasterFileLoader.ReadFromFile(oldFileName);
      this.InvokeMapDataSourceUpdated();
    }

    #endregion

    #region Implementation of IFileBased

    public override void Save(string destinationFileName, IList<string> generatedFiles)
    {
      // The name is set first, so Saved handlers and IsSaved already see the new destination.
      this.image.FileName = destinationFileName;
      var settings = new BitmapFileSaveSettings();
      this.bitmapRasterFileSaver.Save(this.image, destinationFileName, settings, generatedFiles);
      this.InvokeSavedEvent();
    }

    #endregion

    #region Overrides of MapDataSourceBase

    protected override void Dispose(bool disposing)
    {
      // Nulling the field makes a second dispose skip the raster.
      if (this.image != null)
      {
        this.image.Dispose();
        this.image = null;
      }
    }
    #endregion
  }
}
