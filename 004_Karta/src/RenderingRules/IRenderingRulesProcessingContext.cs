/*
 * State passed through rendering rule processing: the map data layer, painting slots registry,
 * current feature reference, rendering properties, templating engine and imported script text.
 * Fork returns another context and Clone comes from ICloneable; MergeProperties takes in more
 * properties, and the two filter methods test spatial conditions.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Valtenor.OsmLibrary.Features;
using Valtenor.OsmLibrary.Specifications;

namespace Karta.RenderingRules
{
    public interface IRenderingRulesProcessingContext : ICloneable
    {
        string ImportedPythonScript
        {
            get;
        }

        IMapDataLayer MapDataLayer
        {
            get;
        }

        IMapPaintingSlotsRegistry MapPaintingSlotsRegistry
        {
            get;
        }

        /// <summary>
        /// ProcessedFeatureReference is the only settable property here; FetchProcessedFeature
        /// returns the feature itself.
        /// </summary>
        FeatureReference ProcessedFeatureReference
        {
            get;
            set;
        }

        RenderingPropertiesDictionary Properties
        {
            get;
        }

        ITemplatingEngine TemplatingEngine
        {
            get;
        }

        bool ApplyFilter(ISpatialCondition filter);

        bool ApplyFilterNegative(ISpatialCondition filter);

        IFeature FetchProcessedFeature();

        IRenderingRulesProcessingContext Fork();

        void MergeProperties(RenderingPropertiesDictionary properties);
    }
}
