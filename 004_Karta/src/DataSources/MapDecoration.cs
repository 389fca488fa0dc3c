/*
 * Provides the system layer that paints decorations over the map data. These are the background,
 * the geometry and printing bounds outlines, the grid, the scale, a floating label, the logo, and
 * any custom painting slots added at run time. RegisterPaintingSlots registers them with the slot
 * registry in a fixed order, each taking the next value of a running order counter. The two bounds
 * elements are built once in the constructor from the scripting parameters, whose Updated events
 * become layer-updated notifications. Rendering properties start from the registry and are
 * replaced by the rules' properties in SetRules unless IgnoreRules is set.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Valtenor;
using Valtenor.Cartography;
using Valtenor.Common.Events;
using Valtenor.Common.FileSystem;
using Valtenor.Common.Props;
using Valtenor.Common.Tasks;
using Valtenor.Geometry;
using Valtenor.MapProjections;
using Valtenor.OsmLibrary.Features;
using Karta.DefaultMapping;
using Karta.Events;
using Karta.MapElements;
using Karta.Painting;
using Karta.RenderingRules;
using Karta.Scripting.Parameters;
using System.Diagnostics.CodeAnalysis;
using log4net;
using Deska.Scripting;

namespace Karta.DataSources
{
    public class MapDecoration : RulesDrivenMapDataLayerBase, IUserSettingsListener, IListener<PropertiesEventArgs>, ITouchable
    {
        /// <summary>
        /// Guards Dispose so the unsubscription and clearing run once.
        /// </summary>
        bool disposed;

        /// <summary>
        /// Setting keys; HandleEvent watches the scale, grid and scale-size keys together with the
        /// metric-units key.
        /// </summary>
        public const string SettingShowAttribution = "map.decoration.attribution";
        public const string SettingShowGrid = "map.decoration.grid";
        public const string SettingLogoImage = "map.decoration.logo";
        public const string SettingLogoWidth = "map.decoration.logo.width";
        public const string SettingShowMapScale = "map.decoration.scale";
        public const string SettingShowMapScaleSize = "map.decoration.scale.size";

        readonly IRenderingPropertiesRegistry renderingPropertiesRegistry;
        readonly GeometryBoundsScriptingParameter geometryBoundsScriptingParameter;
        readonly PrintingBoundsScriptingParameter printingBoundsScriptingParameter;
        readonly IUserSettings userSettings;
        readonly IEventAggregator eventAggregator;

        ITextMeasurer textMeasurer;
        IScriptExecutor scriptExecutor;

        PrintingBoundsMapElement printingBoundsElement;
        GeometryBoundsMapElement geometryBoundsMapElement;

        /// <summary>
        /// Incremented on every built-in registration and never reset, so each
        /// RegisterPaintingSlots call hands out higher values than the last: a first call uses 0 to
        /// 6 for the seven built-in slots, a second 7 to 13.
        /// </summary>
        int orderId;

        /// <summary>
        /// Keyed by slot name, so adding a slot under an existing name replaces the earlier one.
        /// </summary>
        Dictionary<string, MapPaintingSlot> customMapElements = new Dictionary<string, MapPaintingSlot>();

        /// <summary>
        /// Replaced by a clone of the rules' properties in SetRules and by a clone of this layer's
        /// properties in CloneLayer, so neither path shares one dictionary between owners.
        /// </summary>
        RenderingPropertiesDictionary renderingProperties;

        /// <summary>
        /// When true, SetRules still stores and subscribes to the rules but keeps the current
        /// rendering properties, does not mark the layer as needing an update and raises no update.
        /// </summary>
        bool ignoreRules;
        static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public MapDecoration(IRenderingPropertiesRegistry renderingPropertiesRegistry, GeometryBoundsScriptingParameter geometryBoundsScriptingParameter, PrintingBoundsScriptingParameter printingBoundsScriptingParameter, IUserSettings userSettings, IEventAggregator eventAggregator, ITextMeasurer textMeasurer, IScriptExecutor scriptExecutor)
        {
            this.renderingPropertiesRegistry = renderingPropertiesRegistry;
            this.geometryBoundsScriptingParameter = geometryBoundsScriptingParameter;
            this.printingBoundsScriptingParameter = printingBoundsScriptingParameter;
            this.userSettings = userSettings;
            this.eventAggregator = eventAggregator;
            this.textMeasurer = textMeasurer;
            this.scriptExecutor = scriptExecutor;

            // A null parameter is simply not subscribed; Dispose undoes these subscriptions with
            // the same null checks.
            if (geometryBoundsScriptingParameter != null)
            {
                geometryBoundsScriptingParameter.Updated += OnGeoBoundsUpdated;
            }
            if (printingBoundsScriptingParameter != null)
            {
                printingBoundsScriptingParameter.Updated += OnPrintingBoundsUpdated;
            }
            // The bounds elements are created once here and reused by every RegisterPaintingSlots
            // call, so their state carries across repeated registrations.
            InitializeGeoBounds();

            InitializePrintingBounds();

            renderingProperties = new RenderingPropertiesDictionary(renderingPropertiesRegistry);
        }

        public override BoundingBox BoundingBox
        {
            get 
            {
                // Builds the union of the explicitly set geometry bounds and the printing bounds'
                // geographic rectangle; with only printing bounds set, that rectangle alone is
                // returned. With neither set, a BoundingBox built from 0 is returned, so callers
                // never get null.
                BoundingBox bbox = null;
                if (geometryBoundsScriptingParameter.IsExplicitlySet)
                {
                    bbox = geometryBoundsScriptingParameter.FetchGeometryBounds().BoundingRectangle;
                }

                if (printingBoundsScriptingParameter.IsExplicitlySet)
                {
                    IPrintingBounds printingBounds = printingBoundsScriptingParameter.FetchPrintingBounds();

                    if (bbox != null)
                    {
                        bbox = bbox.Union(printingBounds.GeoBounds.BoundingRectangle);
                    }
                    else
                    {
                        bbox = printingBounds.GeoBounds.BoundingRectangle;
                    }
                }

                if (bbox == null)
                {
                    return new BoundingBox(0);
                }
                return bbox; 
            }
        }

        public override string Description
        {
            get { return "Map decoration"; }
        }

        public bool IgnoreRules
        {
            get { return ignoreRules; }
            set { ignoreRules = value; }
        }
        
        public override bool IsReloadable
        {
            get { return false; }
        }

        public override bool IsSystem
        {
            get { return true; }
        }

        public RenderingPropertiesDictionary RenderingProperties
        {
            get { return renderingProperties; }
        }

        public override bool UsesWeb
        {
            get { return false; }
        }

        public void AddCustomPaintingSlot(MapPaintingSlot slot)
        {
            // Replaces any slot with the same name, then tells listeners the layer changed.
            customMapElements[slot.Name] = slot;

            InvokeMapDataLayerUpdated();
        }

        public void RemoveCustomPaintingSlot(string slotName)
        {
            // Only an actual removal raises the update; an unknown name is ignored.
            if (customMapElements.Remove(slotName))
            {
                InvokeMapDataLayerUpdated();
            }
        }

        #region IMapDataSource Members

        public override IMapDataLayer CloneLayer()
        {
            // The clone shares the injected services and scripting parameters, so its own bounds
            // elements observe the same parameters and it subscribes to their Updated events as
            // well.
            MapDecoration clone = new MapDecoration(renderingPropertiesRegistry, geometryBoundsScriptingParameter, printingBoundsScriptingParameter, userSettings, eventAggregator, textMeasurer, scriptExecutor);
            CopyToClone(clone);

            clone.ignoreRules = this.ignoreRules;
            // The properties dictionary and each custom slot are cloned, not shared, so the new
            // layer does not hold the same instances.
            clone.renderingProperties = (RenderingPropertiesDictionary)renderingProperties.Clone();

            CloneCustomElements(clone);

            return clone;
        }

        public override void RegisterPaintingSlots(IMapPaintingSlotsRegistry mapPaintingSlotsRegistry)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("RegisterPaintingSlots");
            }

            // Fixed order: background, geometry bounds, printing bounds, grid, scale, floating
            // label, logo, then custom slots, which bring their own order values.
            RenderMapBackground(mapPaintingSlotsRegistry);

            RenderGeoBounds(mapPaintingSlotsRegistry);

            RenderPrintingBounds(mapPaintingSlotsRegistry);

            RenderMapGrid(mapPaintingSlotsRegistry);

            RenderMapScale(mapPaintingSlotsRegistry);

            RenderFloatingLabel(mapPaintingSlotsRegistry);

            RenderLogo(mapPaintingSlotsRegistry);

            RegisterCustomElements(mapPaintingSlotsRegistry);
        }

        public override void Reload(ITaskExecutionContext taskExecutionContext)
        {
            // Map decoration is not reloadable.
            throw new NotSupportedException();
        }

        public override void SetRules(IRenderingRuleset rules)
        {
            if (rules == null)
            {
                throw new ArgumentNullException("rules");
            }

            // Only a replacement of existing rules raises the layer-updated event; the first
            // assignment just marks the layer as needing an update.
            bool modifyingExistingRules = false;
            if (Rules != null)
            {
                // Unsubscribing from the previous ruleset stops its updates reaching this layer
                // after the swap.
                Rules.RulesUpdated -= OnRulesUpdated;
                modifyingExistingRules = true;
            }

            Rules = rules;
            Rules.RulesUpdated += OnRulesUpdated;

            if (!ignoreRules)
            {
                renderingProperties = (RenderingPropertiesDictionary)Rules.Properties.Clone();
                if (modifyingExistingRules)
                {
                    InvokeMapDataLayerUpdated();
                }

                MarkAsNeedingUpdate();
            }
        }

        #endregion

        #region IListener<PropertiesEventArgs> Member

        public void HandleEvent(PropertiesEventArgs message)
        {
            // Only these four keys cause a redraw message; any other property change is ignored.
            if (message.HasOneOf(SettingShowMapScale, SettingShowGrid, "user.use-metric", SettingShowMapScaleSize))
            {
                eventAggregator.SendMessage<MapEvent>(new MapEvent(MapEventType.RedrawMap));
            }
        }

        #endregion

        public override string ToString()
        {
            return Description;
        }

        public ITouchableMapElement FindMapElementRepresentingObject(object obj)
        {
            // Compares by reference against each bounds element's editable object, printing bounds
            // first; returns null when neither matches.
            if (printingBoundsElement.EditableObject == obj)
            {
                return printingBoundsElement;
            }

            if (geometryBoundsMapElement != null && geometryBoundsMapElement.EditableObject == obj)
            {
                return geometryBoundsMapElement;
            }

            return null;
        }

        public void FindTouchedElements(FindTouchedMapElementsData data, IMapProjectionSystem mapProjection)
        {
            // The map asks every touchable layer; the decoration's bounds elements are reached
            // through their control areas, so a touch search finds nothing here.
        }

        #region IDisposable Members

        /// <summary>
        /// Unsubscribes from both bounds parameters and drops the elements and services, so the
        /// layer no longer holds them; on the finalizer path only the flag is set.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // avoid XML serialization of rules
                    RemoveRules();

                    if (geometryBoundsScriptingParameter != null)
                    {
                        geometryBoundsScriptingParameter.Updated -= OnGeoBoundsUpdated;
                    }
                    if (printingBoundsScriptingParameter != null)
                    {
                        printingBoundsScriptingParameter.Updated -= OnPrintingBoundsUpdated;
                    }
                    textMeasurer = null;
                    scriptExecutor = null;
                    printingBoundsElement = null;
                    geometryBoundsMapElement = null;
                }
            }
            // Set even when disposing is false, so a later Dispose(true) does no cleanup.
            disposed = true;
        }

        #endregion

        void RenderMapBackground(IMapPaintingSlotsRegistry mapPaintingSlotsRegistry)
        {
            // The symbol data carries this layer and its current rendering properties, so the
            // background uses whatever properties the constructor or SetRules left in place at
            // registration time.
            MapBackgroundElement mapBackgroundElement = new MapBackgroundElement(new SymbolData(null, this, renderingProperties, null));
            mapPaintingSlotsRegistry.RegisterSlot("map background", mapBackgroundElement, 100, 0, false, orderId++);
        }

        void InitializeGeoBounds()
        {
            geometryBoundsMapElement = new GeometryBoundsMapElement(LayerId, geometryBoundsScriptingParameter, scriptExecutor);
        }

        void RenderGeoBounds(IMapPaintingSlotsRegistry mapPaintingSlotsRegistry)
        {
            mapPaintingSlotsRegistry.RegisterSlot("geometry bounds", geometryBoundsMapElement, 1000, 0, false, orderId++);
        }

        void InitializePrintingBounds()
        {
            PaintStyling paintStyling = new PaintStyling();
            paintStyling.Set("pen-color", 255);
            paintStyling.Set("pen-opacity", 1.0f);
            paintStyling.Set("pen-width", 2f);
            paintStyling.Set("line-style", DashStyle.Dash);

            // The printing bounds element is built only from the layer id, the printing bounds
            // parameter and the script executor.
            printingBoundsElement = new PrintingBoundsMapElement(LayerId, printingBoundsScriptingParameter, scriptExecutor);
        }

        void RenderPrintingBounds(IMapPaintingSlotsRegistry mapPaintingSlotsRegistry)
        {
            mapPaintingSlotsRegistry.RegisterSlot("printing bounds", printingBoundsElement, 1000, 0, false, orderId++);
        }

        void RenderMapScale(IMapPaintingSlotsRegistry mapPaintingSlotsRegistry)
        {
            // The scale, grid, floating label and logo elements are created anew on each
            // registration with the current user settings, and all but the logo with the current
            // text measurer.
            MapScaleElement mapScaleElement = new MapScaleElement(LayerId, userSettings, textMeasurer);
            mapPaintingSlotsRegistry.RegisterSlot("scale", mapScaleElement, 1000, 0, false, orderId++);
        }

        void RenderMapGrid(IMapPaintingSlotsRegistry mapPaintingSlotsRegistry)
        {
            MapGridElement mapGridElement = new MapGridElement(LayerId, userSettings, textMeasurer);
            mapPaintingSlotsRegistry.RegisterSlot("grid", mapGridElement, 1000, 0, false, orderId++);
        }

        void RenderFloatingLabel(IMapPaintingSlotsRegistry mapPaintingSlotsRegistry)
        {
            MapFloatingLabelElement mapFloatingLabelElement = new MapFloatingLabelElement(LayerId, userSettings, textMeasurer);
            mapPaintingSlotsRegistry.RegisterSlot("floating label", mapFloatingLabelElement, 1000, 0, false, orderId++);
        }

        void RenderLogo(IMapPaintingSlotsRegistry mapPaintingSlotsRegistry)
        {
            LogoElement logoElement = new LogoElement(LayerId, userSettings);
            mapPaintingSlotsRegistry.RegisterSlot("logo", logoElement, 1000, 0, false, orderId++);
        }

        void RegisterCustomElements(IMapPaintingSlotsRegistry mapPaintingSlotsRegistry)
        {
            foreach (MapPaintingSlot slot in customMapElements.Values)
            {
                // Custom slots are registered as stored, keeping their own name and order.
                mapPaintingSlotsRegistry.RegisterSlot(slot);
            }
        }

        /// <summary>
        /// Any change to either bounds parameter is reported as a layer update.
        /// </summary>
        void OnGeoBoundsUpdated(object sender, EventArgs e)
        {
            InvokeMapDataLayerUpdated();
        }

        void OnPrintingBoundsUpdated(object sender, EventArgs e)
        {
            InvokeMapDataLayerUpdated();
        }

        void CloneCustomElements(MapDecoration clone)
        {
            foreach (KeyValuePair<string, MapPaintingSlot> kvp in customMapElements)
            {
                // Add is used instead of the indexer because the clone comes straight from the
                // constructor with an empty dictionary, so keys cannot collide.
                clone.customMapElements.Add(kvp.Key, kvp.Value.Clone());
            }
        }
    }
}
