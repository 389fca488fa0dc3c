/*
 * Declares the map document: a set of IMapDataLayer objects plus spatial reference, projection,
 * default rendering ruleset and decoration, with events for layers added, removed or updated.
 * Rendering goes through painting slots from PreparePaintingSlots and a rendering context from
 * PrepareRenderingContext, which ReleaseRenderingContext takes back. The map also acts as
 * ITouchable for hit testing, can be copied, and is IDisposable.
 */
using System;
using System.Collections.Generic;
using Deska;
using Deska.Mvp;
using Valtenor.Cartography;
using Valtenor.Common;
using Valtenor.Common.GoodPolicies;
using Valtenor.MapProjections;
using Valtenor.SpatialReferencing;
using Karta.DataSources;
using Karta.DefaultMapping;
using Karta.MapControlling;
using Karta.Painting;
using Karta.MapPainting;
using Karta.RenderingRules;

namespace Karta
{
    /// <summary>
    /// Marked ThreadUnsafe, so one map must not be used from several threads at once.
    /// </summary>
    [ThreadUnsafe]
    public interface IMap : ITouchable, IDisposable
    {
        #region Properties

        int Srid { get; }

        ISpatialReferenceSystem Srs { get; }

        IMapProjectionSystem MapProjection { get; set; }

        IRenderingRuleset DefaultRuleset { get; set; }

        MapDecoration MapDecoration { get; }

        string AttributionText { get; }

        int LayersCount { get; }

        bool IsEmpty { get; }
        
        /// <summary>
        /// Settable flag for holding painting off.
        /// </summary>
        bool PaintingSuspended { get; set; }
        
        IList<IMapPaintingWorkflowInstruction> WorkflowInstructions { get; }

        #endregion

        #region Events

        event EventHandler MapProjectionChanged;

        event EventHandler<MapDataLayerEventArgs> LayerAdded;

        event EventHandler<MapDataLayerEventArgs> LayerRemoved;

        event EventHandler<MapDataLayerEventArgs> LayerUpdated;

        #endregion

        #region Functions

        IMap CreateCopy();

        void AddLayer(IMapDataLayer layer);

        void Clear();

        IEnumerable<IMapDataLayer> EnumerateLayers(Predicate<IMapDataLayer> predicate);

        IMapDataLayer FindLayer(Predicate<IMapDataLayer> predicate);

        /// <summary>
        /// Indexing works over user layers and is the counterpart of GetIndexOfUserLayer.
        /// </summary>
        IMapDataLayer GetUserLayerByIndex(int index);

        int GetIndexOfUserLayer(IMapDataLayer layer);

        /// <summary>
        /// Determines if any layer uses the web.
        /// </summary>
        bool HasWebLayers(bool onlyVisible);

        void Initialize();

        MapPaintingSlotsList PreparePaintingSlots();

        /// <summary>
        /// Pairs with ReleaseRenderingContext, which receives the context back once it is no longer
        /// needed.
        /// </summary>
        IMapRenderingContext PrepareRenderingContext(IPainter painter, ITouchableMapAreas touchableMapAreas, MapRenderingSettings mapRenderingSettings);

        void ReleaseRenderingContext(IMapRenderingContext context);

        void RemoveLayer(IMapDataLayer layer);

        /// <summary>
        /// The SRS is set through a method, while MapProjection has its own setter.
        /// </summary>
        void SetSrs(ISpatialReferenceSystem srs);

        #endregion
    }
}
