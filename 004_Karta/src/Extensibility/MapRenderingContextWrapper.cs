/*
 * Exposes to scripts the zoom level of a map rendering context. The zoom is copied once at
 * construction, so later zoom changes on the original context are not seen.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Valtenor.Geometry;
using Valtenor.OsmLibrary;
using Valtenor.OsmLibrary.Features;

namespace Karta.Extensibility
{
  public class MapRenderingContextWrapper
  {
    private double zoomLevel;

    public MapRenderingContextWrapper(IMapRenderingContext originalContext)
    {
      this.zoomLevel = originalContext.CurrentZoom;
    }

    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "zoom")]
    public double zoom
    {
      get { return this.zoomLevel; }
    }

    #region Overrides of Object

    public override string ToString()
    {
      // Invariant culture keeps the decimal point fixed; for example, zoom 14.5 prints as "map
      // rendering context (zoom=14.5)".
      return string.Format(System.Globalization.CultureInfo.InvariantCulture, "map rendering context (zoom={0})", this.zoomLevel);
    }

    #endregion
  }
}
