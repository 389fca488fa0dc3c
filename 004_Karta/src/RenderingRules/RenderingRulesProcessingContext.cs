/*
 * Holds the state a rendering ruleset needs while it runs on one feature: the painting slots
 * registry, a property dictionary, the spatial evaluation context and the imported script. The
 * feature is loaded lazily through FeatureQueryExecutor on the first filter or fetch, then
 * narrowed in place by each filter, so filters applied in turn compound. Fork gives a branch its
 * own property dictionary and its own current feature, so sibling branches can filter and set
 * properties without affecting each other. FeatureQueryExecutor must be set before any filter or
 * fetch.
 */
using System;
using System.Globalization;
using Valtenor.OsmLibrary.Features;
using Valtenor.OsmLibrary.Specifications;

namespace Karta.RenderingRules
{
    /// <summary>
    /// Context passed to all commands while executing ruleset on some feature.
    /// </summary>
    public class RenderingRulesProcessingContext : IRenderingRulesProcessingContext, ICloneable
    {
        /// <summary>
        /// Set to true once a lookup has been made, even if the lookup returned null, so a missing
        /// feature is not queried again until the reference changes.
        /// </summary>
        private bool featureLoaded;
        /// <summary>
        /// Only ToString reports it. Fork raises it by one per level, so a context forked twice
        /// shows forkDepth=2.
        /// </summary>
        private int forkDepth;
        private IMapDataLayer mapDataLayer;
        private IFeature processedFeature;
        private FeatureReference processedFeatureReference;
        private readonly IMapPaintingSlotsRegistry mapPaintingSlotsRegistry;
        private RenderingPropertiesDictionary properties;
        private readonly ISpatialConditionEvaluationContext spatialConditionEvaluationContext;
        private readonly string importedPythonScript;

        public RenderingRulesProcessingContext(IMapPaintingSlotsRegistry mapPaintingSlotsRegistry, RenderingPropertiesDictionary properties, ISpatialConditionEvaluationContext spatialConditionEvaluationContext, string importedPythonScript)
        {
            this.mapPaintingSlotsRegistry = mapPaintingSlotsRegistry;
            this.properties = properties;
            this.spatialConditionEvaluationContext = spatialConditionEvaluationContext;
            this.importedPythonScript = importedPythonScript;
        }

        public IMapDataLayer MapDataLayer
        {
            get { return mapDataLayer; }
            set { mapDataLayer = value; }
        }

        public IMapPaintingSlotsRegistry MapPaintingSlotsRegistry
        {
            get
            {
                return mapPaintingSlotsRegistry;
            }
        }

        public IFeature ProcessedFeature
        {
            get { return processedFeature; }
        }

        public string ImportedPythonScript
        {
            get { return importedPythonScript; }
        }

        public FeatureReference ProcessedFeatureReference
        {
            get { return processedFeatureReference; }
            set
            {
                processedFeatureReference = value;
                // A new reference throws away any filtered feature. featureLoaded is reset
                // here, so the new feature is looked up on the next filter or fetch.
                processedFeature = null;
                featureLoaded = false;
            }
        }

        public RenderingPropertiesDictionary Properties
        {
            get { return properties; }
        }

        public ITemplatingEngine TemplatingEngine { get; set; }
        public IFeatureQueryExecutor FeatureQueryExecutor { get; set; }


        public bool ApplyFilter(ISpatialCondition filter)
        {
            LoadFeatureIfNotAlreadyLoaded();
            if (processedFeature != null)
            {
                processedFeature = processedFeature.ApplyFilter(filter, spatialConditionEvaluationContext);
                // The filtered feature replaces the loaded one, so a later filter works on what is
                // left. Returns false when nothing remains.
                return !processedFeature.IsEmpty;
            }
            // A reference for which no feature was found counts as not matching.
            return false;
        }

        public bool ApplyFilterNegative(ISpatialCondition filter)
        {
            LoadFeatureIfNotAlreadyLoaded();
            if (processedFeature != null)
            {
                processedFeature = processedFeature.ApplyFilterNegative(filter, spatialConditionEvaluationContext);
                return !processedFeature.IsEmpty;
            }
            return false;
        }

        /// <summary>
        /// The property dictionary is copied, so property changes in the clone don't reach the
        /// original. The loaded feature and the load flag are carried over, so the clone does not
        /// repeat the lookup.
        /// </summary>
        public object Clone()
        {
            return new RenderingRulesProcessingContext(mapPaintingSlotsRegistry, (RenderingPropertiesDictionary) Properties.Clone(), spatialConditionEvaluationContext, importedPythonScript)
            {
                mapDataLayer = mapDataLayer,
                TemplatingEngine = TemplatingEngine,
                FeatureQueryExecutor = FeatureQueryExecutor,
                forkDepth = forkDepth,
                processedFeatureReference = processedFeatureReference,
                processedFeature = processedFeature,
                featureLoaded = featureLoaded
            };
        }

        public IRenderingRulesProcessingContext Fork()
        {
            var result = (RenderingRulesProcessingContext) Clone();
            result.forkDepth++;
            return result;
        }

        public IFeature FetchProcessedFeature()
        {
            LoadFeatureIfNotAlreadyLoaded();
            return processedFeature;
        }

        public void MergeProperties(RenderingPropertiesDictionary properties)
        {
            // Incoming values overwrite existing entries with the same id.
            this.properties.MergeWith(properties);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "RenderingRulesProcessingContext (forkDepth={0}, feature='{1}')", forkDepth, processedFeature);
        }

        private void LoadFeatureIfNotAlreadyLoaded()
        {
            if (featureLoaded == false)
            {
                // Needs FeatureQueryExecutor to be set, since it is called here without a check.
                processedFeature = FeatureQueryExecutor.FindFeature(new FeatureQuery(processedFeatureReference), spatialConditionEvaluationContext);
                featureLoaded = true;
            }
        }
    }
}
