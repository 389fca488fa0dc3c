/*
 * Runs one rendering rule over the features of the ruleset that owns it. Each feature that passes
 * the rule's selector gets its own forked processing context, is stored in it as the processed
 * feature, and has the rule's command chain executed against it. The owner must be assigned
 * through AssignOwnerRuleset before Process is called.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using Valtenor.OsmLibrary.Features;

namespace Karta.RenderingRules
{
    public class RenderingRule : IRenderingRule
    {
        /// <summary>
        /// A null selector means the rule applies to every feature.
        /// </summary>
        private IFeatureSelector featureSelector;

        /// <summary>
        /// Set only through AssignOwnerRuleset. Process reads its Features, so it must be non-null
        /// by then.
        /// </summary>
        private IRenderingRuleset ownerRuleset;

        private IRenderingRuleCommand startingCommand;

        public IFeatureSelector FeatureSelector
        {
            get { return this.featureSelector; }
            set { this.featureSelector = value; }
        }

        public IRenderingRuleset OwnerRuleset
        {
            get { return this.ownerRuleset; }
        }

        public IRenderingRuleCommand StartingCommand
        {
            get { return this.startingCommand; }
            set { this.startingCommand = value; }
        }

        public void AssignOwnerRuleset(IRenderingRuleset ruleset)
        {
            this.ownerRuleset = ruleset;
        }

        [SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow", MessageId = "depth+1")]
        public void Dump(int depth, Action<int, string> dumpAction)
        {
            string commandInfo = string.Format(System.Globalization.CultureInfo.InvariantCulture, @"Rule for '{0}'", this.featureSelector);
            dumpAction(depth, commandInfo);

            if (this.startingCommand != null)
            {
                this.startingCommand.Dump(depth + 1, dumpAction);
            }
        }

        public void Process(IRenderingRulesProcessingContext context)
        {
            // Copying into a new list means the reverse below reorders only this copy, leaving the
            // ruleset's own feature collection in its original order.
            var featureReferences = new List<FeatureReference>(this.ownerRuleset.Features);
            // iterate the features backwards - this allows to have (width=10) as the default value and override it with (width=20), for example
            featureReferences.Reverse();

            foreach (FeatureReference featureReference in featureReferences)
            {
                if (this.IsFeatureMatching(featureReference))
                {
                    // Each matching feature gets a fresh fork. ProcessFeature stores the feature
                    // reference in that fork, and the context passed to Process is never given a
                    // feature here.
                    IRenderingRulesProcessingContext processingContextPerFeature = context.Fork();

                    this.ProcessFeature(featureReference, processingContextPerFeature);
                }
            }
        }

        public override string ToString()
        {
            var summary = new StringBuilder();

            summary.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, @"DefaultRenderingRule2 (selector='{0}'){1}", this.featureSelector, Environment.NewLine);

            return summary.ToString();
        }

        private bool IsFeatureMatching(FeatureReference featureReference)
        {
            if (this.featureSelector == null)
            {
                return true;
            }

            return this.featureSelector.IsMatch(featureReference);
        }

        private void ProcessFeature(FeatureReference featureReference, IRenderingRulesProcessingContext context)
        {
            context.ProcessedFeatureReference = featureReference;

            // A rule without a starting command still forks a context for each matching feature
            // but runs nothing on it.
            if (this.startingCommand != null)
            {
                this.startingCommand.Execute(context);
            }
        }
    }
}
