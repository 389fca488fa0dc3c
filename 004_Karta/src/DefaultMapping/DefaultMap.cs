/*
 * Holds a map's ordered layer list, its spatial reference system and the projection derived from
 * it, and drives painting. Layers report changes through their update event, which marks them as
 * needing update. PreparePaintingSlots then rebuilds the slots of new or changed layers, with the
 * layers calling back into RegisterSlot. Each paint must call PrepareRenderingContext and then
 * ReleaseRenderingContext with the same context. Most members lock on the map instance, and system
 * layers (decoration and highlight) sit in the same list as user layers but are skipped by the
 * user-layer queries.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using Karta.DataSources;
using Karta.MapPainting;
using Karta.Painting;
using Karta.RenderingRules;
using Karta.MapControlling;
using Valtenor.MapProjections;
using Valtenor.SpatialReferencing;
using Valtenor.Common.Misc;

namespace Karta.DefaultMapping
{
    /// <summary>
    /// Default map implementation, suitable for most scenarios, common on all platforms.
    /// </summary>
    public class DefaultMap : IMap, ITouchable, IDisposable, IMapPaintingSlotsRegistry
    {
        private IRenderingRuleset defaultRuleset;
        private bool disposed;
        private readonly IMapDataLayerFactory layerFactory;
        private readonly IMapRenderingContextFactory mapRenderingContextFactory;
        private readonly IMapProjectionFactory mapProjectionFactory;
        private IMapProjectionSystem mapProjection;
        private MapPaintingSlotsList paintingSlotsList = new MapPaintingSlotsList();
        private bool paintingSuspended;
        private IList<IMapPaintingWorkflowInstruction> workflowInstructions = new List<IMapPaintingWorkflowInstruction>();
        private IMapRenderingContext mapRenderingContext;
        private readonly List<IMapDataLayer> layers = new List<IMapDataLayer>();
        private ISpatialReferenceSystem srs;
        /// <summary>
        /// Set between PrepareRenderingContext and ReleaseRenderingContext, so a second prepare
        /// before release throws.
        /// </summary>
        private bool isInProcessOfRendering;
        /// <summary>
        /// Passed to the rendering context and post-incremented on each prepare, so the first paint
        /// gets 0, the next 1, and so on.
        /// </summary>
        private int paintEventId;

        public DefaultMap()
        {
            SetSrs(SrsGate.Wgs84LonLat);
        }

        public DefaultMap(IMapDataLayerFactory layerFactory, IMapRenderingContextFactory mapRenderingContextFactory, IMapProjectionFactory mapProjectionFactory)
        {
            this.layerFactory = layerFactory;
            this.mapRenderingContextFactory = mapRenderingContextFactory;
            this.mapProjectionFactory = mapProjectionFactory;
            SetSrs(SrsGate.Wgs84LonLat);
        }

        public int Srid { get { return srs.Srid; } }

        public ISpatialReferenceSystem Srs { get { return srs; } }

        public IMapProjectionSystem MapProjection
        {
            get
            {
                return mapProjection;
            }
            set
            {
                // The event is raised before the old projection is released and replaced, so a
                // handler reading MapProjection still sees the old value.
                if (MapProjectionChanged != null)
                    MapProjectionChanged(this, EventArgs.Empty);
                
                ReleaseProjection();

                mapProjection = value;
            }
        }

        public IRenderingRuleset DefaultRuleset { 
            get { return defaultRuleset; }
            set 
            {
                // Only system layers take the default ruleset; user layers keep whatever rules
                // they already had.
                lock (this)
                {
                    defaultRuleset = value;
                    foreach (IMapDataLayer layer in layers)
                        if (layer.IsSystem)
                            layer.SetRules(value);
                }
            }
        }

        public MapDecoration MapDecoration { get { return (MapDecoration)layers.Find(delegate (IMapDataLayer l) { return l is MapDecoration; }); } }

        public string AttributionText {
            get
            {
                // Texts are compared exactly, so two visible layers with the same attribution
                // appear once. For visible layers reporting "A", "B" and "A", the result is "A", a
                // line break, then "B".
                HashSet<string> stuffAlreadyPrinted = new HashSet<string>();
                StringBuilder sb = new StringBuilder();
                lock (this)
                {
                    foreach (IMapDataLayer layer in layers)
                    {
                        if (layer.IsVisible)
                        {
                            string layerAttributionText = layer.AttributionText;
                            if (!String.IsNullOrEmpty(layerAttributionText) && !stuffAlreadyPrinted.Contains(layerAttributionText))
                            {
                                
                                if (sb.Length > 0)
                                    sb.AppendLine();
                                sb.Append(layerAttributionText);
                                stuffAlreadyPrinted.Add(layerAttributionText);
                            }
                        }
                    }
                }

                // Null rather than an empty string when no visible layer has attribution.
                if (sb.Length > 0)
                    return sb.ToString();
                else
                    return null;
            }
        }

        public int LayersCount
        {
            get
            {
                lock (this)
                    return layers.Count;
            }
        }

        /// <summary>
        /// True when there are no layers at all or only system layers.
        /// </summary>
        public bool IsEmpty { get { lock (this) { return !layers.Any(l => !l.IsSystem); } } }

        public bool PaintingSuspended { get { return paintingSuspended; } set { paintingSuspended = value; } }

        /// <summary>
        /// The lock covers only reading the reference; callers get the live list, not a copy.
        /// </summary>
        public IList<IMapPaintingWorkflowInstruction> WorkflowInstructions { get { lock (this) { return workflowInstructions; } } }

        public bool HasWebLayers(bool onlyVisible)
        {
            // With onlyVisible false, hidden web layers count as well.
            lock (this)
                return layers.Find(x => x.UsesWeb && (x.IsVisible || !onlyVisible)) != null;
        }

        public void Initialize()
        {
            AddSystemLayers();
        }

        public event EventHandler MapProjectionChanged;

        public event EventHandler<MapDataLayerEventArgs> LayerAdded;

        public event EventHandler<MapDataLayerEventArgs> LayerRemoved;

        public event EventHandler<MapDataLayerEventArgs> LayerUpdated;

        public void AddLayer(IMapDataLayer layer)
        {
            if (layer == null)
                throw new ArgumentNullException("layer");
            lock (this)
                AddLayerPrivate(layer);
        }

        public void Clear()
        {
            lock (this)
            {
                // System layers are removed too, each raising LayerRemoved, and Initialize then
                // adds fresh system layers.
                while (layers.Count > 0)
                    RemoveLayer(layers[0]);
                Initialize();
            }
            // Runs outside the lock, after the removed layers have been handed to the layer
            // factory.
            GC.Collect();
        }

        public IMap CreateCopy()
        {
            lock (this)
            {
                DefaultMap res = new DefaultMap(layerFactory, mapRenderingContextFactory, mapProjectionFactory);
                // The copy gets its own projection for the same SRS, so neither map destroys a
                // projection that the other still uses.
                res.SetSrs(srs);

                if (DefaultRuleset != null)
                    res.DefaultRuleset = DefaultRuleset.Clone();
                
                // Cloned system layers come along in this loop, so the copy needs no Initialize
                // call.
                foreach (IMapDataLayer layer in layers)
                    res.AddLayerPrivate(layer.CloneLayer());

                // A new list holding the same instruction objects, so adding to one map's list
                // does not change the other's.
                res.workflowInstructions = new List<IMapPaintingWorkflowInstruction>(workflowInstructions);

                res.paintEventId = paintEventId;

                return res;
            }
        }

        public IEnumerable<IMapDataLayer> EnumerateLayers(Predicate<IMapDataLayer> predicate)
        {
            lock (this)
                return layers.FindAll(predicate);
        }

        public IMapDataLayer FindLayer(Predicate<IMapDataLayer> predicate)
        {
            lock (this)
                return layers.Find(predicate);
        }

        [SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
        public ITouchableMapElement FindMapElementRepresentingObject(object obj)
        {
            // Layers are searched in list order and the first non-null match wins.
            lock (this)
                foreach (IMapDataLayer layer in layers)
                    if (layer is ITouchable)
                    {
                        ITouchableMapElement candidate = (layer as ITouchable).FindMapElementRepresentingObject(obj);
                        if (candidate != null)
                            return candidate;
                    }
            return null;
        }

        [SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
        public void FindTouchedElements(FindTouchedMapElementsData data, IMapProjectionSystem mapProjection)
        {
            // Every touchable layer adds its results to the same data object.
            lock (this)
                foreach (IMapDataLayer layer in layers)
                    if (layer is ITouchable)
                        (layer as ITouchable).FindTouchedElements(data, mapProjection);
        }

        public IMapDataLayer GetUserLayerByIndex(int index)
        {
            lock (this)
            {
                // The index is 1-based and counts only non-system layers. With [decoration,
                // highlight, A, B], index 2 returns B. Index 0 or one past the last user layer
                // throws KeyNotFoundException.
                int userLayerCounter = 0;
                int indexCounter = 1;
                while (userLayerCounter < layers.Count)
                {
                    IMapDataLayer layer = layers[userLayerCounter];
                    if (!layer.IsSystem)
                    {
                        if (indexCounter == index)
                            return layer;
                        indexCounter++;
                    }
                    userLayerCounter++;
                }
                throw new KeyNotFoundException();
            }
        }

        public int GetIndexOfUserLayer(IMapDataLayer layer)
        {
            // Counts the non-system layers before the given one, plus 1. For [decoration,
            // highlight, A, B], layer B yields 2.
            int res = 1;
            foreach (IMapDataLayer l in layers)
            {
                if (layer == l)
                    return res;
                if (!l.IsSystem)
                    res++;
            }
            throw new KeyNotFoundException("No such map layer");
        }
        
        public MapPaintingSlotsList PreparePaintingSlots()
        {
            lock (this)
            {
                int i = 0;
                // Old slots of a changed layer are dropped before re-registering, so they are not
                // doubled. A hidden layer is still marked up to date without slots and only gets
                // them after its next update event.
                while (i < layers.Count)
                {
                    IMapDataLayer l = layers[i];
                    if (l.Status == MapDataLayerRegistrationStatus.NeedsUpdate)
                        paintingSlotsList.RemovePaintingSlotsForLayer(l);
                    
                    if (l.Status == MapDataLayerRegistrationStatus.NeedsUpdate || l.Status == MapDataLayerRegistrationStatus.New)
                    {
                        if (l.IsVisible)
                            l.RegisterPaintingSlots(this);
                        l.MarkAsUpToDate();
                    }
                    i++;
                }
                // The map's own list is returned, not a snapshot, so later slot changes show up in
                // it.
                return paintingSlotsList;
            }
        }

        public IMapRenderingContext PrepareRenderingContext(IPainter painter, ITouchableMapAreas touchableMapAreas, 
            MapRenderingSettings mapRenderingSettings)
        {
            if (isInProcessOfRendering)
                throw new InvalidOperationException("BUG: The map is already in the process of rendering.");

            // Created once and reused for every paint until Dispose hands it back to the factory.
            if (mapRenderingContext == null)
                mapRenderingContext = mapRenderingContextFactory.CreateContext(this);

            mapRenderingContext.PrepareForRendering(painter, touchableMapAreas, mapRenderingSettings, paintEventId++);

            isInProcessOfRendering = true;

            return mapRenderingContext;
        }

        public void ReleaseRenderingContext(IMapRenderingContext context)
        {
            if (!isInProcessOfRendering)
                throw new InvalidOperationException("BUG: The map is not in the process of rendering.");

            if (context != mapRenderingContext)
                throw new InvalidOperationException("BUG: A different context was returned.");

            // The flag is cleared before resources are released, so the map counts as idle even if
            // the release throws.
            isInProcessOfRendering = false;
            
            mapRenderingContext.ReleaseRenderingResources();
        }

        public void RegisterSlot(string slotName, IPaintableMapElement mapElement, int paintingCycle, int layer, bool preparationPhase,
            int orderId)
        {
            MapPaintingSlot slot = new MapPaintingSlot(slotName, mapElement, paintingCycle, layer, preparationPhase, orderId);
            RegisterSlot(slot);
        }

        public void RegisterSlot(MapPaintingSlot slot)
        {
            lock (this)
                paintingSlotsList.AddSlot(slot);
        }

        public void RemoveLayer(IMapDataLayer layer)
        {
            lock (this)
            {
                // Unsubscribing first means a late update from the layer cannot mark it or raise
                // LayerUpdated after removal.
                layer.MapDataLayerUpdated -= OnMapDataLayerUpdated;
                paintingSlotsList.RemovePaintingSlotsForLayer(layer);
                layers.Remove(layer);
                // Handlers run before the factory destroys the layer. Without a layer factory the
                // layer is removed but not destroyed.
                if (LayerRemoved != null)
                    LayerRemoved(this, new MapDataLayerEventArgs(layer));
                if (layerFactory != null)
                    layerFactory.Destroy(layer);
            }
        }

        public void SetSrs(ISpatialReferenceSystem srs)
        {
            this.srs = srs;
            // Goes through the property setter, so MapProjectionChanged fires and the previous
            // projection is destroyed.
            MapProjection = srs.CreateDefaultMapProjection();
        }
        
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);           
        }

        private void Dispose(bool disposing)
        {
            // Makes repeated Dispose calls no-ops.
            if (disposed)
                return;

            if (disposing)
            {
                // Each removal raises LayerRemoved and destroys the layer through the factory, if
                // one exists.
                while (layers.Count > 0)
                    RemoveLayer(layers[0]);

                if (mapRenderingContext != null && mapRenderingContextFactory != null)
                {
                    mapRenderingContextFactory.Destroy(mapRenderingContext);
                    mapRenderingContext = null;
                }

                ReleaseProjection();
            }

            disposed = true;
        }

        private void AddSystemLayers()
        {
            // A map built with the parameterless constructor has no factory and so gets no system
            // layers.
            if (layerFactory == null)
                return;

            MapDecoration systemLayer = layerFactory.CreateMapDecoration();
            // Decoration goes in before highlight, and both go ahead of any user layers added
            // later.
            AddLayerPrivate(systemLayer);

            HighlightLayer highlightLayer = layerFactory.CreateHighlightLayer();
            AddLayerPrivate(highlightLayer);
        }

        /// <summary>
        /// Takes no lock itself; its callers either hold the lock or are filling a map that is not
        /// yet shared.
        /// </summary>
        private void AddLayerPrivate(IMapDataLayer layer)
        {
            layers.Add(layer);
            layer.MapDataLayerUpdated += OnMapDataLayerUpdated;
            if (LayerAdded != null)
                LayerAdded(this, new MapDataLayerEventArgs(layer));
        }

        private void OnMapDataLayerUpdated(object sender, MapDataLayerEventArgs e)
        {
            // This flag is what makes the next PreparePaintingSlots rebuild this layer's slots.
            e.Layer.MarkAsNeedingUpdate();
            if (LayerUpdated != null)
                LayerUpdated(this, e);
        }

        private void ReleaseProjection()
        {
            if (mapProjection != null)
            {
                // Without a projection factory the reference is just dropped, with nothing
                // destroyed.
                if (mapProjectionFactory != null)
                    mapProjectionFactory.Destroy(mapProjection);
                mapProjection = null;
            }
        }
    }
}
