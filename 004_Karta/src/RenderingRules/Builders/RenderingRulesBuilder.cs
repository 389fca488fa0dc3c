/*
 * Entry point of the fluent API for a ruleset. It creates the RenderingRuleset with the properties
 * registry fetched from the chest. It hands out feature builders and rule builders, which call
 * back into AddFeature and AddRule when committed. Rules returns the ruleset being filled.
 */
using Valtenor.OsmLibrary.Features;
using TreasureChest;

namespace Karta.RenderingRules.Builders
{
    public class RenderingRulesBuilder
    {
        private readonly IChest chest;
        private RenderingRuleset rules;

        public RenderingRulesBuilder(IChest chest)
        {
            this.chest = chest;
            // The registry is fetched inside using, so the fetched handle is disposed once the
            // ruleset has been created with its instance.
            using (var rrp = chest.Fetch<IRenderingPropertiesRegistry>())
            {
                rules = new RenderingRuleset(rrp.Instance);
            }
        }

        public RenderingRuleset Rules
        {
            get { return rules; }
        }

        public FeatureReferenceBuilder AddAreaFeature(string featureName)
        {
            // Each of these helpers fixes a single feature type for the reference.
            return new FeatureReferenceBuilder(this, featureName, FeatureTypes.Area);
        }

        public FeatureReferenceBuilder AddLineFeature(string featureName)
        {
            return new FeatureReferenceBuilder(this, featureName, FeatureTypes.Line);
        }

        public FeatureReferenceBuilder AddPointFeature(string featureName)
        {
            return new FeatureReferenceBuilder(this, featureName, FeatureTypes.Point);
        }

        public void AddFeature(FeatureReference reference)
        {
            rules.AddFeature(reference);
        }

        public void AddRule(IRenderingRule rule)
        {
            rules.AddRule(rule);
        }

        /// <summary>
        /// Adds nothing; it returns this builder to end a chain of calls.
        /// </summary>
        public RenderingRulesBuilder Finish()
        {
            return this;
        }

        public RenderingRule2Builder Target(string selector)
        {
            // Fetches the registry afresh for each rule; the rule builder receives the instance
            // and the handle is disposed on return.
            using (var rrp = chest.Fetch<IRenderingPropertiesRegistry>())
            {
                return new RenderingRule2Builder(this, selector, rrp.Instance);
            }
        }
    }
}
