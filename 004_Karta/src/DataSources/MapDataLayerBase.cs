using System;
using System.Globalization;
using System.Threading;
using Valtenor.Common.Tasks;
using Valtenor.Geometry;
using Karta.DefaultMapping;
using Karta.RenderingRules;
using log4net;

namespace Karta.DataSources
{
    /// <summary>
    /// Common part of map data layers: the layer id, visibility, source ownership, the
    /// registration status the map uses to decide when to (re)register the layer's painting
    /// slots, and the update event.
    /// </summary>
    public abstract class MapDataLayerBase : IMapDataLayer
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(MapDataLayerBase));

        /// <summary>
        /// Last layer id handed out; ids are unique within the process.
        /// </summary>
        private static int lastLayerId;

        private int layerId;
        private bool isSourceOwner;
        private bool isVisible = true;
        private string attributionText;
        private MapDataLayerRegistrationStatus status = MapDataLayerRegistrationStatus.New;

        /// <summary>
        /// Gives the layer a new id; a clone made for rendering takes over the id of its original
        /// in <see cref="CopyToClone"/>.
        /// </summary>
        protected MapDataLayerBase()
        {
            this.layerId = Interlocked.Increment(ref lastLayerId);
        }

        public event EventHandler<MapDataLayerEventArgs> MapDataLayerUpdated;

        #region IMapSource

        public abstract BoundingBox BoundingBox { get; }

        public virtual string AttributionText
        {
            get { return this.attributionText; }
            set { this.attributionText = value; }
        }

        public abstract string Description { get; }

        public abstract bool IsReloadable { get; }

        public abstract void Reload(ITaskExecutionContext taskExecutionContext);

        #endregion

        #region IMapDataLayer

        public int LayerId
        {
            get { return this.layerId; }
        }

        public bool IsSourceOwner
        {
            get { return this.isSourceOwner; }
            set { this.isSourceOwner = value; }
        }

        public abstract bool IsSystem { get; }

        public bool IsVisible
        {
            get { return this.isVisible; }
            set { this.isVisible = value; }
        }

        public virtual bool IsRulesDriven
        {
            get { return false; }
        }

        public MapDataLayerRegistrationStatus Status
        {
            get { return this.status; }
        }

        public abstract bool UsesWeb { get; }

        public abstract IMapDataLayer CloneLayer();

        public void MarkAsNeedingUpdate()
        {
            this.status = MapDataLayerRegistrationStatus.NeedsUpdate;
        }

        public void MarkAsUpToDate()
        {
            this.status = MapDataLayerRegistrationStatus.UpToDate;
        }

        /// <summary>
        /// A layer that is not driven by rules keeps painting as it does; the map hands the default
        /// ruleset to every system layer, so this must not fail.
        /// </summary>
        public virtual void SetRules(IRenderingRuleset rules)
        {
            log.DebugFormat("Layer '{0}' is not driven by rules, the ruleset is not used", this.Description);
        }

        public abstract void RegisterPaintingSlots(IMapPaintingSlotsRegistry mapPaintingSlotsRegistry);

        #endregion

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} (layer {1})", this.Description, this.layerId);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected abstract void Dispose(bool disposing);

        /// <summary>
        /// Copies the layer settings to a clone: the clone keeps this layer's id (so its elements
        /// point back to the original layer), its visibility and attribution, and does not own the
        /// source it shares with this layer. The clone starts as a new layer, so the map that gets
        /// it registers its slots.
        /// </summary>
        protected virtual void CopyToClone(MapDataLayerBase clone)
        {
            clone.layerId = this.layerId;
            clone.isVisible = this.isVisible;
            clone.attributionText = this.attributionText;
            clone.isSourceOwner = false;
        }

        protected void InvokeMapDataLayerUpdated()
        {
            EventHandler<MapDataLayerEventArgs> handler = this.MapDataLayerUpdated;
            if (handler != null)
            {
                handler(this, new MapDataLayerEventArgs(this));
            }
        }
    }
}
