/*
 * Layer that shows the bitmap of an ImageMapDataSource in a single "image" painting slot. The slot
 * value depends on DrawInBackground. A cloned layer draws its own copy of the source raster and
 * disposes that copy with itself, while the original layer draws the source's raster directly.
 */
using Valtenor.Common.Tasks;
using Valtenor.Geometry;
using Valtenor.Rasters;
using Karta.MapElements;

namespace Karta.DataSources
{
  public class ImageLayer : SourceBasedMapDataLayerBase<ImageMapDataSource>, IFileBased
  {
    #region Fields
    private IBitmapRaster clonedRaster;
    private bool drawInBackground = true;
    #endregion

    public ImageLayer(ImageMapDataSource source) : base(source)
    {
    }

    #region Properties

    public bool DrawInBackground
    {
      get
      {
        return this.drawInBackground;
      }
      set
      {
        // Only a real change raises an update, so assigning the same value again raises nothing.
        if (this.drawInBackground != value)
        {
          this.drawInBackground = value;
          this.InvokeMapDataLayerUpdated();
        }
      }
    }

    #endregion
    
    #region Overrides of MapDataLayerBase

    public override IMapDataLayer CloneLayer()
    {
      var clone = new ImageLayer(this.Source);
      clone.clonedRaster = Source.Image.Clone();
      this.CopyToClone(clone);
      clone.drawInBackground = this.drawInBackground;
      return clone;
    }

    public override void RegisterPaintingSlots(IMapPaintingSlotsRegistry mapPaintingSlotsRegistry)
    {
      var imageElement = new ImageElement(clonedRaster ?? this.Source.Image, this.LayerId);
      // DrawInBackground true passes 300 to the slot and false passes 500.
      mapPaintingSlotsRegistry.RegisterSlot("image", imageElement, drawInBackground ? 300 : 500, 0, false, 0);
    }

    protected override void DisposeOfResources()
    {
      if (this.clonedRaster != null)
      {
        this.clonedRaster.Dispose();
      }
    }

    #endregion
  }
}
