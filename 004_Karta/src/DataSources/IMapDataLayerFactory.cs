/*
 * Creates map data layers: one for each concrete data source type (contours, GPX, image, OSM
 * file), a web map layer from a provider, and the highlight layer and map decoration, which take
 * no arguments.
 */
using Valtenor.Common.Misc;
using Karta.DataSources.Contours;
using Karta.DataSources.Gpx;
using Karta.DataSources.WebMaps;

namespace Karta.DataSources
{
    public interface IMapDataLayerFactory : IFactory
    {
        #region Functions

        ContoursLayer CreateContoursLayer(ContoursDataSource source);

        GpxLayer CreateGpxLayer(GpxDataSource source);

        HighlightLayer CreateHighlightLayer();

        ImageLayer CreateImageLayer(ImageMapDataSource source);

        MapDecoration CreateMapDecoration();

        OsmFileLayer CreateOsmFileLayer(OsmFileMapDataSource source);
        
        WebMapLayer CreateWebMapLayer(IWebMapProvider webMapProvider);
        
        #endregion
    }
}
