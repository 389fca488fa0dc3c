using System;
using Valtenor.Cartography;
using Karta.DefaultMapping;
using Karta.RenderingRules;

namespace Karta
{
    /// <summary>
    /// A displayable layer over a map source; it registers its own painting slots.
    /// </summary>
    public interface IMapDataLayer : IMapSource, IDisposable, IPaintableObjectsFactory
    {
        #region Events

        event EventHandler<MapDataLayerEventArgs> MapDataLayerUpdated;
        
        #endregion
        
        #region Properties

        /// <summary>
        /// Identifies this layer within the map.
        /// </summary>
        int LayerId { get; }

        /// <summary>
        /// Determines whether the MapDataLayer is source owner - the owner disposes the MapDataSource.
        /// </summary>
        bool IsSourceOwner { get; set; }

        bool IsSystem { get; }

        /// <summary>
        /// Determines if the layer should be shown on the map or not.
        /// </summary>
        bool IsVisible { get; set; }

        /// <summary>
        /// Determines whether the layer uses rules or not.
        /// </summary>
        bool IsRulesDriven { get; }

        /// <summary>
        /// Tracks whether the map knows this layer's slots yet and whether it needs a redraw.
        /// </summary>
        MapDataLayerRegistrationStatus Status { get; }

        /// <summary>
        /// Whether the layer uses the web.
        /// </summary>
        bool UsesWeb { get; }

        #endregion

        #region Functions

        IMapDataLayer CloneLayer();

        /// <summary>
        /// Moves Status to NeedsUpdate so the map redraws the layer.
        /// </summary>
        void MarkAsNeedingUpdate();

        void MarkAsUpToDate();

        void SetRules(IRenderingRuleset rules);
        
        #endregion
    }
}
