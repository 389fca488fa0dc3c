/*
 * Holds a settable bitmap file loader.
 */
using Valtenor.Rasters;

namespace Karta.Painting
{
    public interface IBitmapManager
    {
        IBitmapFileLoader BitmapFileLoader
        {
            get;
            set;
        }
    }
}
