/*
 * Collects one named feature definition with its feature types and spatial specification. When
 * Commit is called, it registers the feature on the rules builder and hands that builder back for
 * further chaining.
 */
using Valtenor.OsmLibrary.Features;
using Valtenor.OsmLibrary.Specifications;

namespace Karta.RenderingRules.Builders
{
    public class FeatureReferenceBuilder
    {
        private FeatureReference featureReference;
        private readonly RenderingRulesBuilder rulesBuilder;

        public FeatureReferenceBuilder(RenderingRulesBuilder rulesBuilder, string name, FeatureTypes types)
        {
            this.rulesBuilder = rulesBuilder;
            // The specification starts null; if SpecifiedBy is never called, Commit registers the
            // feature without one.
            featureReference = new FeatureReference(name, types, null);
        }

        public RenderingRulesBuilder Commit()
        {
            // Each Commit passes the same FeatureReference instance to the rules builder.
            rulesBuilder.AddFeature(featureReference);
            return rulesBuilder;
        }

        public FeatureReferenceBuilder SpecifiedBy(ISpatialCondition condition)
        {
            // A bare condition is wrapped in a Specification; a later SpecifiedBy call replaces an
            // earlier one.
            featureReference.Specification = new Specification(condition);
            return this;
        }

        public FeatureReferenceBuilder SpecifiedBy(ISpatialSpecification specification)
        {
            featureReference.Specification = specification;
            return this;
        }
    }
}
