/*
 * Creates concrete map data sources from loaded data: contours from a file name and contour set,
 * GPX from a parsed file, and an image source from a bitmap raster; the OSM file source takes no
 * arguments.
 */
using Valtenor.Common.Misc;
using Valtenor.Geometry.Contours;
using Valtenor.GpsLibrary.Gpx;
using Valtenor.Rasters;
using Karta.DataSources.Contours;
using Karta.DataSources.Gpx;

namespace Karta.DataSources
{
    public interface IMapDataSourceFactory : IFactory
    {
        #region Functions

        ContoursDataSource CreateContoursDataSource(string fileName, IContoursSet contoursSet);
        
        GpxDataSource CreateGpxDataSource(GpxFile gpxFile);
        
        ImageMapDataSource CreateImageMapDataSource(IBitmapRaster image);
        
        OsmFileMapDataSource CreateOsmFileMapDataSource();

        #endregion
    }
}
