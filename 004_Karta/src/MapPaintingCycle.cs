/*
 * Painting cycle values run from Min 0 to Max 1000 in steps of 100, with Highlights at 950; Max
 * and MapLegend share the value 1000.
 */
namespace Karta
{
    public enum MapPaintingCycle
    {
        Min = 0,
        MapBackground = 100,
        Landmass = 200,
        BitmapBackground = 300,
        LandUse = 400,
        BitmapForeground = 500,
        Infrastructure = 600,
        Symbols = 700,
        Labels = 800,
        BitmapOverlay = 900,
        Highlights = 950,
        MapLegend = 1000,
        Max = 1000,
    }
}
