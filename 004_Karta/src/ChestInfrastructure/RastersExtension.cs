/*
 * Registers the bitmap raster file loader and saver services in the chest, after the base
 * extension's initialization.
 */
using Valtenor.Rasters;
using TreasureChest;

namespace Karta.ChestInfrastructure
{
    public class RastersExtension : ChestExtensionBase
    {
        public override void Initialize(IChestMaster chest)
        {
            base.Initialize(chest);

            chest.Add<IBitmapRasterFileLoader>().Add<IBitmapRasterFileSaver>();
        }
    }
}
