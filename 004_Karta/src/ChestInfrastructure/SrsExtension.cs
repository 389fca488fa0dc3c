/*
 * Registers the spatial reference system registry and the transformation service. The service's
 * on-create hook adds two direct transformations to it.
 */
using Valtenor.SpatialReferencing;
using Valtenor.SpatialReferencing.Transformations.Specific;
using TreasureChest;

namespace Karta.ChestInfrastructure
{
    public class SrsExtension : ChestExtensionBase
    {
        public override void Initialize(IChestMaster chest)
        {
            base.Initialize(chest);

            chest.Add<ISrsRegistry>()
                 .AddCustom.Service<ISrsTransformationService>().OnCreateDo(RegisterSpecificTransformations).Done.Done();
        }

        /// <summary>
        /// Each pair of numeric codes is given as source, then target. The second registration is
        /// the inverse of the first with the codes swapped, so both directions are covered.
        /// </summary>
        private static void RegisterSpecificTransformations(ISrsTransformationService srsTransformationService)
        {
            srsTransformationService.RegisterTransformation(new WebMercatorToWgs84Transformation(), 3857, 4326);
            srsTransformationService.RegisterTransformation(new Wgs84ToWebMercatorTransformation(), 4326, 3857);
        }
    }
}
