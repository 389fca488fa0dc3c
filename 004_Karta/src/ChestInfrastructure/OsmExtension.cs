/*
 * Registers the OSM processing services in the chest. It first registers the assembly that holds
 * IOsmDataProcessor, then the processor and read-only client factories, and the spatial condition
 * functions registry with every ISpatialConditionFunction implementation. It also adds all
 * IOsmDataProcessor implementations with TransientLifestyle, and a transient Overpass API client
 * and evaluation context.
 */
using Valtenor.OsmLibrary.OsmApi;
using Valtenor.OsmLibrary.OsmProcessing;
using Valtenor.OsmLibrary.Specifications;
using Valtenor.OsmLibrary.Specifications.SpatialFunctions;
using TreasureChest;

namespace Karta.ChestInfrastructure
{
    public class OsmExtension : ChestExtensionBase
    {
        public override void Initialize(IChestMaster chest)
        {
            base.Initialize(chest);

            chest.RegisterAssemblyOf<IOsmDataProcessor>();

            chest
                .AddFactory<IOsmDataProcessorFactory>()
                .AddFactory<IOsmReadOnlyClientFactory>();

            chest
                .Add<ISpatialConditionFunctionsRegistry>()
                    .AddCustom.AllImplementationsOf<ISpatialConditionFunction>().Done
                .AddCustom.AllImplementationsOf<IOsmDataProcessor>().WithLifestyle<TransientLifestyle>().Done
                .Done();

            chest
                .AddTransient<IOverpassApiClient>()
                .AddTransient<ISpatialConditionEvaluationContext>();
        }
    }
}
