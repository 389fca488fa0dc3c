/*
 * Declares the per-paint state that painting code receives: the map, observer, viewport,
 * projection and painter, plus text formatting, abbreviation, label placement and touchable-area
 * services. PrepareForRendering loads the painter, touch areas, settings and a paint event id;
 * SetCurrentSlot records which MapPaintingSlot is being painted; ReleaseRenderingResources frees
 * the resources.
 */
using Valtenor.Cartography;
using Valtenor.Geometry.MapLabeling.Toponymy;
using Valtenor.MapProjections;
using Valtenor.OsmLibrary.Properties;
using Karta.DefaultMapping;
using Karta.MapLabeling;
using Karta.MapLabeling.Formatting;
using Karta.MapControlling;
using Karta.Painting;
using Valtenor.Common.Props;

namespace Karta
{
    /// <summary>
    /// Marked ThreadUnsafe, so one context must not be shared across threads at once.
    /// </summary>
    [Valtenor.Common.GoodPolicies.ThreadUnsafe]
    public interface IMapRenderingContext : IZoomValueEvaluationContext
    {
        #region Properties

        int PaintEventId { get; }
        /// <summary>
        /// Settable cap on parallel work during rendering.
        /// </summary>
        int MaxDegreeOfParallelism { get; set; }
        MapPaintingSlot CurrentSlot { get; }
        ILineFeatureLabelPlacementAlgorithm LineFeatureLabelPlacementAlgorithm { get; }
        ILabelProcessingContext LabelProcessingContext { get; }
        IMap Map { get; }
        IMapObserver Observer { get; }
        IMapViewport Viewport { get; }
        IMapProjectionSystem MapProjection { get; }
        IPainter Painter { get; }
        MapRenderingSettings MapRenderingSettings { get; }
        ITextAbbreviationExpert TextAbbreviationExpert { get; }
        ITextFormatter TextFormatter { get; }
        ITextFormatterFactory TextFormatterFactory { get; }
        ITouchableMapAreas TouchableMapAreas { get; }
        IUserSettings UserSettings { get; }

        // error handling
        int PythonErrorsCount { get; }

        // others
        bool IsMono { get; }

        #endregion

        #region Functions

        void PrepareForRendering(IPainter painter, ITouchableMapAreas touchableMapAreas, MapRenderingSettings mapRenderingSettings, int paintEventId);

        void IncrementPythonErrorsCount();

        void ReleaseRenderingResources();

        void SetCurrentSlot(MapPaintingSlot slot);

        /// <summary>
        /// Maps painting cycle numbers to display names.
        /// </summary>
        void SetPaintingCyclesNames(System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<int, string>> paintingCyclesNames);

        #endregion
    }
}
