/*
 * Reads the coastline mode from the user settings, runs a CoastlineProcessor over the layer's OSM
 * data and registers fill elements for sea and land with the painting-slot registry. Control flows
 * from RegisterPaintingSlots into AddLandAndSeaPolygons, which chooses between
 * FillBoundingBoxesWithSeaColor and FillSeas and then always calls FillIslands. The
 * coastlineProcessor field is the shared state: it is created in RegisterPaintingSlots, and the
 * fill helpers read its results, so they depend on it having been assigned and processed first.
 */
using System;
using Valtenor.Cartography;
using Valtenor.Cartography.AutoLabelPlacement;
using Valtenor.Common.Props;
using Valtenor.Geometry;
using Valtenor.OsmLibrary;
using Valtenor.OsmLibrary.CoastlinesProcessing;
using Valtenor.OsmLibrary.Features;
using Valtenor.OsmLibrary.Properties;
using Karta.DataSources;
using Karta.MapElements;
using Karta.RenderingRules;
using Karta.RenderingRules.PropertyTypes;
using log4net;

namespace Karta.Plugins
{
    /// <summary>
    /// Deals with the OpenStreetMap coastline processing and rendering.
    /// </summary>
    public class CoastlinesPlugin : IPaintableObjectsFactory
    {
        private static readonly ILog log = LogManager.GetLogger(typeof (CoastlinesPlugin));

        private CoastlineProcessor coastlineProcessor;

        private readonly OsmFileLayer layer;
        private readonly IUserSettings userSettings;

        /// <summary>
        /// Initializes a new instance of the <see cref="CoastlinesPlugin"/> class.
        /// </summary>
        /// <param name="layer">The associated layer.</param>
        /// <param name="userSettings">The user settings.</param>
        public CoastlinesPlugin(OsmFileLayer layer, IUserSettings userSettings)
        {
            this.layer = layer;
            this.userSettings = userSettings;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design",
            "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void RegisterPaintingSlots(IMapPaintingSlotsRegistry mapPaintingSlotsRegistry)
        {
            // When the setting is absent, Loose is passed as the fallback mode.
            CoastlinesProcessingMode mode = ((IPropertiesBag)userSettings).Get2<CoastlinesProcessingMode>("map.coastline.mode", CoastlinesProcessingMode.Loose);
            // Ignore returns before any processor is created, so no coastline slots are registered
            // and coastlineProcessor stays as it was.
            if (mode == CoastlinesProcessingMode.Ignore)
            {
                return;
            }

            coastlineProcessor = new CoastlineProcessor(layer.OsmData);
            try
            {
                coastlineProcessor.Process();
                // Loose mode registers polygons even when some coastlines are not closed; any
                // other non-Ignore mode registers them only when every coastline closed.
                bool masterSwitchCondition = (coastlineProcessor.AllClosed || mode == CoastlinesProcessingMode.Loose);
                if (masterSwitchCondition)
                {
                    AddLandAndSeaPolygons(mapPaintingSlotsRegistry);
                }
            }
            catch (CoastlineProcessingException ex)
            {
                // A processing failure is only logged at info level, so the map is drawn without
                // coastline fills instead of failing.
                log.InfoFormat("Coastline processing failed, result={0}", ex.ErrorCode);
            }
        }

        private void AddLandAndSeaPolygons(IMapPaintingSlotsRegistry mapPaintingSlotsRegistry)
        {
            // With no coastlines to render, neither sea nor land slots are registered.
            if (coastlineProcessor.CoastlinesProcessed.CoastlinesToRender.Count > 0)
            {
                if (log.IsDebugEnabled)
                {
                    const string modeNames = "land island";
                    // The index picks a word from the split string: IslandMode true gives index 1,
                    // so "island", otherwise index 0, so "land".
                    log.DebugFormat("Coastline will be rendered in the {0} mode",
                                    modeNames.Split(' ')[coastlineProcessor.IslandMode ? 1 : 0]);
                }

                // In island mode the whole bounds are flooded with sea colour and the land
                // polygons are then filled; otherwise only the sea polygons are filled. In both
                // cases FillIslands runs afterwards.
                if (coastlineProcessor.IslandMode)
                {
                    FillBoundingBoxesWithSeaColor(mapPaintingSlotsRegistry);
                }
                else
                {
                    FillSeas(mapPaintingSlotsRegistry);
                }
                FillIslands(mapPaintingSlotsRegistry);
            }
        }

        private void FillBoundingBoxesWithSeaColor(IMapPaintingSlotsRegistry mapPaintingSlotsRegistry)
        {
            foreach (var bounds in coastlineProcessor.CoastlinesProcessed.BoundsToUse)
            {
                // Uses cycle 100, the same value FillSeas uses, while the island fill uses 200.
                int cycle = 100;
                RenderingPropertiesDictionary props = layer.Rules.Properties;

                // Registers one sea-styled element for each bounds entry, with colour, texture and
                // opacity taken from the layer's rendering properties.
                BoundsElement be = new BoundsElement(bounds, layer.LayerId, "sea");
                be.Style = new PaintStyling();
                be.Style.Set("fill-color", props.Get<int>("map-sea-color"));
                be.Style.Set("fill-texture-image", props.Get<ResourceLocation>("map-sea-texture"));
                be.MapSeaOpacity = props.Get<INumericZoomableValue>("map-sea-opacity");
                mapPaintingSlotsRegistry.RegisterSlot("sea", be, cycle, 1, false, 0);
            }
        }

        private void FillIslands(IMapPaintingSlotsRegistry mapPaintingSlotsRegistry)
        {
            // 4326 is the EPSG code for WGS 84 longitude/latitude, the same code FillSeas uses.
            SimpleFeature polys = new SimpleFeature(4326);
            foreach (CoastlineAsPoints coast in coastlineProcessor.CoastlinesProcessed.CoastlinesToRender)
            {
                // Only coastlines flagged as land are collected here; FillSeas collects the ones
                // flagged as sea.
                if (coast.IsLand)
                {
                    polys.AddPolygon(coast);
                }
            }
            int cycle = 200;
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("{0} island polygons will be rendered", polys.Polygons.Count);
            }
            FillElement elem = FillElement.CreateForMapBackground(new SymbolData(polys, layer,
                                                                                 layer.Rules.Properties, null));
            mapPaintingSlotsRegistry.RegisterSlot("map background (islands)", elem, cycle, 0, false, 0);
        }

        private void FillSeas(IMapPaintingSlotsRegistry mapPaintingSlotsRegistry)
        {
            SimpleFeature polys = new SimpleFeature(4326);
            foreach (CoastlineAsPoints coast in coastlineProcessor.CoastlinesProcessed.CoastlinesToRender)
            {
                if (coast.IsSea)
                {
                    polys.AddPolygon(coast);
                }
            }
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("{0} sea polygons will be rendered", polys.Polygons.Count);
            }
            int cycle = 100;
            FillElement elem = FillElement.CreateForMapBackgroundSea(new SymbolData(polys, layer,
                                                                                    layer.Rules.Properties, null));
            mapPaintingSlotsRegistry.RegisterSlot("map background (seas)", elem, cycle, 1, false, 0);
        }
    }
}
