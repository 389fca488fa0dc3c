/*
 * Registers the map application's main services in the chest: factories, shared services, the map
 * viewport, transient map, layer, painter and parser components, map projections and, optionally,
 * the web map tiles manager. Two constructor values shape the registrations. The Python error log
 * type is registered as IPythonErrorLog, and useThreadingForWebMaps decides whether the tiles
 * manager and its factory are added. ViewportRegistrationAction is read once inside Initialize, so
 * it must be set before that call. Two on-create hooks fill the painter registry and the web map
 * provider factory when the chest creates them.
 */
using System;
using Valtenor.Cartography;
using Valtenor.Cartography.Printing;
using Valtenor.Common.Caching;
using Valtenor.Common.FileSystem;
using Valtenor.Common.Misc;
using Valtenor.Geometry.Rasters;
using Valtenor.MapProjections;
using Valtenor.Rasters;
using Karta.DataSources;
using Karta.DataSources.WebMaps;
using Karta.DataSources.WebMaps.Providers;
using Karta.DefaultMapping;
using Karta.Extensibility;
using Karta.GeoVis;
using Karta.Infrastructure;
using Karta.MapControlling;
using Karta.MapElements.ShapeDefinitions;
using Karta.MapLabeling;
using Karta.MapLabeling.Formatting;
using Karta.MapLabeling.Formatting.LabelFunctions;
using Karta.MapPainting;
using Karta.MapProjections;
using Karta.MapProjections.Epsg3787;
using Karta.MapProjections.Osgb1936;
using Karta.MapProjections.WebMercator;
using Karta.Painting;
using Karta.Painting.DocPainting;
using Karta.Painting.Gdi;
using Karta.Painting.Raphael;
using Karta.RenderingRules;
using Karta.RenderingRules.Parsing;
using Karta.Scripting.Parameters;
using Karta.Services;
using Karta.Services.Tiling;
using Karta.Services.Tiling.MBTiles;
using TreasureChest;

namespace Karta.ChestInfrastructure
{
    public class KartaCoreExtension : ChestExtensionBase
    {
        /// <summary>
        /// When false, this extension registers neither IWebMapTilesManagerFactory nor
        /// IWebMapTilesManager.
        /// </summary>
        private readonly bool useThreadingForWebMaps;
        /// <summary>
        /// Registered as the implementation of IPythonErrorLog through the non-generic Add, so the
        /// compiler does not check that it implements the interface.
        /// </summary>
        private readonly Type pythonErrorLogImplType;
        private Action<IChestMaster> viewportRegistrationAction;

        public KartaCoreExtension(bool useThreadingForWebMaps, Type pythonErrorLogImplType)
        {
            this.useThreadingForWebMaps = useThreadingForWebMaps;
            this.pythonErrorLogImplType = pythonErrorLogImplType;
        }

        /// <summary>
        /// Optional hook for registering the map viewport. If it is left null, Initialize adds a
        /// 500 by 500 VirtualMapViewport instance instead.
        /// </summary>
        public Action<IChestMaster> ViewportRegistrationAction
        {
            get { return viewportRegistrationAction; }
            set { viewportRegistrationAction = value; }
        }

        public override void Initialize(IChestMaster chest)
        {
            base.Initialize(chest);

            chest
                .AddFactory<IMapDataLayerFactory>()
                .AddFactory<IMapDataSourceFactory>()
                .AddFactory<IMapRenderingContextFactory>()
                .AddFactory<IPainterFactory>()
                .AddFactory<IRenderingRulesProcessorFactory>();

            // One registration with SingletonLifestyle answers for the loader, saver and manager
            // interfaces and for the concrete GdiBitmapFileManager type. Every ILabelFunction
            // implementation is registered together with the label functions registry.
            chest
                .AddCustom.Service<IBitmapFileLoader>().AlsoRegisterFor<IBitmapFileSaver>().AlsoRegisterFor<IBitmapFileManager>()
                    .AlsoRegisterFor<GdiBitmapFileManager>().ImplementedBy<GdiBitmapFileManager>().WithLifestyle<SingletonLifestyle>().Done
                .Add<IBitmapManager>()
                .Add<IDiskCache>()
                .Add<FileSetScriptingParameter>()
                .Add<GdiImageIconResourcePolicy>()
                .Add<GeometryBoundsScriptingParameter>()
                .Add<ILabelFunctionsRegistry>()
                       .AddCustom.AllImplementationsOf<ILabelFunction>().Done
                .Add<IMainMapContext>()
                .Add<IMapBitmapExporter>()
                .Add<IMapElementsSelectionController>()
                .Add<IMapPainter>()
                .Add<IMapProjectionFactory, MapProjectionFactory>()
                .Add<IMemoryCache>()
                .Add<MousePositionScriptingParameter>()
                .Add<Valtenor.DemLibrary.SrtmV3.INasaSrtmV3ConnectionSettings, NasaSrtmV3ConnectionSettingsFromUserSettings>()
                .AddCustom.Service<IPainterRegistry>().OnCreateDo(RegisterPainters).Done
                .Add<PaperSizesRegistry>()
                .Add<PrintingBoundsScriptingParameter>()
                .Add(typeof(IPythonErrorLog), pythonErrorLogImplType)
                .Add<IPythonScriptEngine>()
                .Add<IPythonScriptErrorLog>()
                .Add<IRenderingPropertiesRegistry>()
                .Add<IResourceFetcher>()
                .Add<SelectedMapElements>()
                .Add<IShapeDefinitionParser>()
                .Add<ITemplatingEngine>()
                .Add<ITileBitmapsSaver>()
                .Add<ITileJsonWriter>()
                .Add<ITileRenderer>()
                .Add<ITileStorage>()
                .AddCustom.Service<IWebMapProviderFactory>().OnCreateDo(RegisterWebMapProviders).Done
                .Add<IWebMapTilesCacheIndex>()
                .Add<IWebMapTilesDiskCache>()
                .Add<IWorldFileHandler, WorldFileHandler>();
            
            // When an action is set, registering IMapViewport is left entirely to it. Otherwise a
            // ready VirtualMapViewport instance of 500 by 500 is added.
            if (viewportRegistrationAction != null)
            {
                viewportRegistrationAction(chest);
            }
            else
            {
                chest.AddInstance<IMapViewport>(new VirtualMapViewport(500, 500));
            }

            // IMap uses TransientLifestyle, and each new DefaultMap has Initialize called by the
            // on-create hook. Every IMapDataLayer and IMapDataSource implementation is also
            // registered with TransientLifestyle. The three painters all answer for IPainter, and
            // each also answers for its own interface.
            chest
                .AddTransient<GeometricProjection>()
                .AddTransient<IdentityProjection>()
                .AddTransient<ILabelProcessingContext>()
                .AddTransient<ILineFeatureLabelPlacementAlgorithm, Brirera2LineFeatureLabelPlacementAlgorithm>()
                .AddCustom.Service<IMap>().ImplementedBy<DefaultMap>().WithLifestyle<TransientLifestyle>()
                    .OnCreateDo((IMap m) => m.Initialize()).Done
                .AddCustom.AllImplementationsOf<IMapDataLayer>().WithLifestyle<TransientLifestyle>().Done
                .AddCustom.AllImplementationsOf<IMapDataSource>().WithLifestyle<TransientLifestyle>().Done
                .AddTransient<IMapRenderingContext>()
                .AddTransient<IMBTilesBitmapsSaver>()
                .AddTransient<IPainter, IGdiPainter, GdiPainter>()
                .AddTransient<IPainter, IRaphaelPainter, RaphaelPainter>()
                .AddTransient<IPainter, IMapPaintDocPainter, MapPaintDocPainter>()
                .AddTransient<RenderingRulesParser>()
                .AddTransient<IRenderingRulesParsingContext>()
                .AddTransient<RenderingRulesParsingStateMachine>()
                .AddTransient<IRenderingRulesProcessor>()
                .AddTransient<IWebMapTileFetcher>()
                .AddTransient<Karta.D3.Collada.IWorldToColladaExporter>()
                .Done();

            // The three projection types are registered only by their concrete types.
            chest
                .AddTransient<WebMercatorProjection>()
                .AddTransient<Epsg3787Projection>()
                .AddTransient<Osgb1936Projection>();

            // The tiles manager and its factory are registered only when this flag is true, so
            // anything resolving them depends on it.
            if (useThreadingForWebMaps)
            {
                chest.AddFactory<IWebMapTilesManagerFactory>().AddTransient<IWebMapTilesManager, WebMapTilesManager>();
            }
        }

        /// <summary>
        /// Runs when the chest creates IPainterRegistry. It leases the painter factory, creates a
        /// GDI painter and registers it, so the registry starts with that one painter. The lease is
        /// disposed after registration.
        /// </summary>
        private void RegisterPainters(IPainterRegistry painterRegistry)
        {
            using (Lease<IPainterFactory> painterFactoryLease = Chest.Fetch<IPainterFactory>()) {
                IPainter gdiPainter = painterFactoryLease.Instance.CreateGdiPainter();
                painterRegistry.RegisterPainter(gdiPainter);
            }
        }

        /// <summary>
        /// Runs when the chest creates IWebMapProviderFactory and registers fourteen provider
        /// types, each under its own string key. A new provider needs its own line and key here.
        /// </summary>
        private static void RegisterWebMapProviders(IWebMapProviderFactory webMapProviderFactory)
        {
            webMapProviderFactory.RegisterWebMapProvider<HikeBikeWebMapProvider>("hikebike");
            webMapProviderFactory.RegisterWebMapProvider<HikeBikeHillshadingWebMapProvider>("hikebike.hillshading");
            webMapProviderFactory.RegisterWebMapProvider<LonviaCyclingWebMapProvider>("lonvia.cycling");
            webMapProviderFactory.RegisterWebMapProvider<LonviaHikingWebMapProvider>("lonvia.hiking");
            webMapProviderFactory.RegisterWebMapProvider<MapnikWebMapProvider>("mapnik");
            webMapProviderFactory.RegisterWebMapProvider<MapnikBlackWhiteWebMapProvider>("mapnik.bw");
            webMapProviderFactory.RegisterWebMapProvider<OpenPtMapWebMapProvider>("openptmap");
            webMapProviderFactory.RegisterWebMapProvider<OpenSeaMapWebMapProvider>("openseamap");
            webMapProviderFactory.RegisterWebMapProvider<OepnvkarteWebMapProvider>("oepnvkarte");
            webMapProviderFactory.RegisterWebMapProvider<OsmCycleMapWebMapProvider>("cyclemap");
            webMapProviderFactory.RegisterWebMapProvider<StamenTonerWebMapProvider>("stamen.toner");
            webMapProviderFactory.RegisterWebMapProvider<StamenTerrainWebMapProvider>("stamen.terrain");
            webMapProviderFactory.RegisterWebMapProvider<StamenWatercolorWebMapProvider>("stamen.watercolor");
            webMapProviderFactory.RegisterWebMapProvider<TransportWebMapProvider>("transport");
        }
    }
}
