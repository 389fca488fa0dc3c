using System;
using System.Text;
using Valtenor.OsmLibrary.Features;
using Valtenor.OsmLibrary.Specifications;
using log4net;

namespace Karta.RenderingRules
{
    /// <summary>
    /// Runs a ruleset on a map data layer: every rule is processed for the ruleset's features in a
    /// context that fetches the layer's features through the query executor, and the draw steps
    /// register painting slots through the templating engine.
    /// </summary>
    public class RenderingRulesProcessor : IRenderingRulesProcessor
    {
        private static readonly ILog log = LogManager.GetLogger(typeof (RenderingRulesProcessor));

        private readonly IFeatureQueryExecutor featureQueryExecutor;
        private readonly IMapPaintingSlotsRegistry mapPaintingSlotsRegistry;
        private readonly ITemplatingEngine templatingEngine;
        private readonly ISpatialConditionEvaluationContext spatialConditionEvaluationContext;

        public RenderingRulesProcessor(IFeatureQueryExecutor featureQueryExecutor,
                                       IMapPaintingSlotsRegistry mapPaintingSlotsRegistry,
                                       ITemplatingEngine templatingEngine,
                                       ISpatialConditionEvaluationContext spatialConditionEvaluationContext)
        {
            this.featureQueryExecutor = featureQueryExecutor;
            this.mapPaintingSlotsRegistry = mapPaintingSlotsRegistry;
            this.templatingEngine = templatingEngine;
            this.spatialConditionEvaluationContext = spatialConditionEvaluationContext;
        }

        public void Process(IRenderingRuleset ruleset, IMapDataLayer mapDataLayer)
        {
            if (ruleset == null)
            {
                throw new ArgumentNullException("ruleset");
            }

            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Process (ruleset='{0}', layer='{1}')", ruleset, mapDataLayer);
            }

            // Each run starts from the ruleset's global properties; the rules' define steps work
            // on copies of them.
            var context = new RenderingRulesProcessingContext(mapPaintingSlotsRegistry,
                                                              (RenderingPropertiesDictionary) ruleset.Properties.Clone(),
                                                              spatialConditionEvaluationContext,
                                                              JoinImportedScripts(ruleset))
                              {
                                  MapDataLayer = mapDataLayer,
                                  TemplatingEngine = templatingEngine,
                                  FeatureQueryExecutor = featureQueryExecutor
                              };

            foreach (IRenderingRule rule in ruleset.Rules)
            {
                rule.Process(context);
            }
        }

        /// <summary>
        /// The imported scripts, in import order, as one script text (null when there are none),
        /// so text functions can use anything the scripts define.
        /// </summary>
        private static string JoinImportedScripts(IRenderingRuleset ruleset)
        {
            if (ruleset.ImportedScripts.Count == 0)
            {
                return null;
            }

            var script = new StringBuilder();
            foreach (ImportedScriptData scriptData in ruleset.ImportedScripts)
            {
                script.AppendLine(scriptData.Contents);
            }
            return script.ToString();
        }
    }
}
