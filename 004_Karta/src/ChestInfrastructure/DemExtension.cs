/*
 * Registers elevation data services in the chest: the DEM sources registry, SRTM cell file
 * readers, five built-in DEM source types, and transient algorithms, index fetchers and server
 * clients. The registry has an on-create hook, so when the chest creates it,
 * RegisterBuiltInDemSources fetches the five source components and registers them with it.
 */
using Valtenor.DemLibrary;
using Valtenor.DemLibrary.Algorithms;
using Valtenor.DemLibrary.Algorithms.Hillshading;
using Valtenor.DemLibrary.Isopleting;
using Valtenor.DemLibrary.Srtm;
using Valtenor.DemLibrary.SrtmV3;
using Valtenor.DemLibrary.ViewfinderPanoramas;
using Valtenor.Rasters;
using TreasureChest;

namespace Karta.ChestInfrastructure
{
    public class DemExtension : ChestExtensionBase
    {
        public override void Initialize(IChestMaster chest)
        {
            base.Initialize(chest);

            // RegisterBuiltInDemSources fetches the five source types added in this chain, so they
            // have to stay registered here.
            chest.AddCustom.Service<IDemSourcesRegistry>()
                 .OnCreateDo(RegisterBuiltInDemSources)
                 .Done
                 .Add<ISrtm1CellFileReader, Hgt1FileReader>()
                 .Add<ISrtm3CellFileReader, Hgt3FileReader>()
                 .Add<ICustomSrtmSourceFactory>()
                 .Add<NasaSrtm1Source>().Add<NasaSrtm3Source>()
                 .Add<NasaSrtmV3R3Source>().Add<NasaSrtmV3R1Source>()
                 .Add<AlpsDem1Source>()
            .AddTransient<IElevationColorer>().AddTransient<IHillshader>()
                 .AddTransient<IIsopletingAlgorithm, Brirera5IsopletingAlgorithm>()
                 .AddTransient<Srtm1IndexFetcher>().AddTransient<Srtm3IndexFetcher>()
                 .AddTransient<SrtmV3R1IndexFetcher>().AddTransient<SrtmV3R3IndexFetcher>()
                 .AddTransient<INasaSrtmV2ServerClient, NasaSrtmV2ServerClient>()
                 .AddTransient<INasaSrtmV3ServerClient, NasaSrtmV3ServerClient>();
        }

        private void RegisterBuiltInDemSources(IDemSourcesRegistry demSourcesRegistry)
        {
            // Each source is leased, and all five leases are disposed when
            // RegisterBuiltInDemSources returns. The array is passed in the order h2, h3, h4, h5,
            // h1, not in the fetch order.
            using (Lease<AlpsDem1Source> h1 = Chest.Fetch<AlpsDem1Source>())
            using (Lease<NasaSrtm3Source> h2 = Chest.Fetch<NasaSrtm3Source>())
            using (Lease<NasaSrtm1Source> h3 = Chest.Fetch<NasaSrtm1Source>())
            using (Lease<NasaSrtmV3R3Source> h4 = Chest.Fetch<NasaSrtmV3R3Source>())
            using (Lease<NasaSrtmV3R1Source> h5 = Chest.Fetch<NasaSrtmV3R1Source>())
            {
                demSourcesRegistry.RegisterBuiltInSources(new IRasterSource[] { h2.Instance, h3.Instance, h4.Instance, h5.Instance, h1.Instance });
            }
        }
    }
}
