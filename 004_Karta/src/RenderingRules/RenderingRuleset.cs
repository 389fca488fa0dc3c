/*
 * Holds a ruleset's imported scripts, declared features, global properties and rules, each list in
 * the order items were added. AddFeature, AddRule, AddScriptImport and CopyFrom change the
 * contents and then raise RulesUpdated. Clone builds a new ruleset on the same properties registry
 * and fills it through the same private copy step as CopyFrom, but raises no event. Dump writes
 * the ruleset as a tree: the header at the given depth, section titles one level deeper, and
 * entries two levels deeper.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Valtenor.OsmLibrary.Features;

namespace Karta.RenderingRules
{
    /// <summary>
    /// A rendering ruleset: the features it declares, its global properties, imported scripts and
    /// its rules, in the order they were written.
    /// </summary>
    public class RenderingRuleset : IRenderingRuleset
    {
        /// <summary>
        /// Kept so that Clone can create the copy on the same registry; the copy's fresh dictionary
        /// is then replaced in CopyContentsFrom.
        /// </summary>
        private readonly IRenderingPropertiesRegistry renderingPropertiesRegistry;
        private readonly List<ImportedScriptData> importedScripts = new List<ImportedScriptData>();
        private readonly List<FeatureReference> features = new List<FeatureReference>();
        private readonly List<IRenderingRule> rules = new List<IRenderingRule>();
        /// <summary>
        /// Not readonly because CopyContentsFrom replaces the whole dictionary. A caller that read
        /// Properties before a CopyFrom still holds the old dictionary, not the new one.
        /// </summary>
        private RenderingPropertiesDictionary properties;
        private string originalRulesText;
        private string baseDirectory;

        public RenderingRuleset(IRenderingPropertiesRegistry renderingPropertiesRegistry)
        {
            this.renderingPropertiesRegistry = renderingPropertiesRegistry;
            properties = new RenderingPropertiesDictionary(renderingPropertiesRegistry);
        }

        /// <summary>
        /// Raised by AddFeature, AddRule, AddScriptImport and CopyFrom only. The text and directory
        /// setters do not raise it. Changes made straight through the collections that the
        /// properties return do not raise it either.
        /// </summary>
        public event EventHandler RulesUpdated;

        /// <summary>
        /// Returns the live list, not a copy, so adding to it skips RulesUpdated. The same holds
        /// for Features and Rules; a rule added through Rules also gets no AssignOwnerRuleset call.
        /// </summary>
        public ICollection<ImportedScriptData> ImportedScripts
        {
            get { return importedScripts; }
        }

        public ICollection<FeatureReference> Features
        {
            get { return features; }
        }

        public RenderingPropertiesDictionary Properties
        {
            get { return properties; }
        }

        public IList<IRenderingRule> Rules
        {
            get { return rules; }
        }

        public string OriginalRulesText
        {
            get { return originalRulesText; }
            set { originalRulesText = value; }
        }

        public string BaseDirectory
        {
            get { return baseDirectory; }
            set { baseDirectory = value; }
        }

        public void AddFeature(FeatureReference featureReference)
        {
            features.Add(featureReference);
            OnRulesUpdated();
        }

        public void AddRule(IRenderingRule rule)
        {
            // The owner is set before the rule joins the list, so RulesUpdated handlers only ever
            // see rules that already know their ruleset.
            rule.AssignOwnerRuleset(this);
            rules.Add(rule);
            OnRulesUpdated();
        }

        public void AddScriptImport(ImportedScriptData scriptData)
        {
            importedScripts.Add(scriptData);
            OnRulesUpdated();
        }

        /// <summary>
        /// The copy has its own lists and properties. Its rules are new rule objects owned by the
        /// copy that share the (unchanging) selectors and command chains of the originals.
        /// </summary>
        public IRenderingRuleset Clone()
        {
            var clone = new RenderingRuleset(renderingPropertiesRegistry);
            // Uses CopyContentsFrom rather than CopyFrom, so no RulesUpdated event is raised for
            // the copy.
            clone.CopyContentsFrom(this);
            return clone;
        }

        public void CopyFrom(IRenderingRuleset fromRules)
        {
            if (fromRules == null)
            {
                throw new ArgumentNullException("fromRules");
            }

            CopyContentsFrom(fromRules);
            // Raised once, after everything is copied, rather than once for each copied item.
            OnRulesUpdated();
        }

        [SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow", MessageId = "depth+1")]
        [SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow", MessageId = "depth+2")]
        public void Dump(int depth, Action<int, string> dumpAction)
        {
            // With depth 0 the header is at 0, the section titles at 1, and scripts, features and
            // each rule's own dump start at 2.
            dumpAction(depth, string.Format(CultureInfo.InvariantCulture, "Ruleset (base directory='{0}')", baseDirectory));

            dumpAction(depth + 1, "Imported scripts:");
            foreach (ImportedScriptData script in importedScripts)
            {
                dumpAction(depth + 2, script.FullFileName);
            }

            dumpAction(depth + 1, "Features:");
            foreach (FeatureReference feature in features)
            {
                dumpAction(depth + 2, feature.ToString());
            }

            dumpAction(depth + 1, string.Format(CultureInfo.InvariantCulture, "Properties: {0} defined", properties.DefinedPropertiesCount));

            dumpAction(depth + 1, "Rules:");
            foreach (IRenderingRule rule in rules)
            {
                rule.Dump(depth + 2, dumpAction);
            }
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "RenderingRuleset (features={0}, rules={1}, properties={2})",
                                 features.Count, rules.Count, properties.DefinedPropertiesCount);
        }

        private void CopyContentsFrom(IRenderingRuleset fromRules)
        {
            importedScripts.Clear();
            // Only the lists are new; the script and feature entries are added as they are, so
            // both rulesets end up with the same entries.
            importedScripts.AddRange(fromRules.ImportedScripts);
            features.Clear();
            features.AddRange(fromRules.Features);
            // The cast relies on the source's Clone returning a RenderingPropertiesDictionary; any
            // other type throws InvalidCastException here.
            properties = (RenderingPropertiesDictionary) fromRules.Properties.Clone();
            originalRulesText = fromRules.OriginalRulesText;
            baseDirectory = fromRules.BaseDirectory;

            rules.Clear();
            foreach (IRenderingRule rule in fromRules.Rules)
            {
                var renderingRule = rule as RenderingRule;
                IRenderingRule ruleCopy = rule;
                if (renderingRule != null)
                {
                    // Only the selector and the starting command move over to the copy; nothing
                    // else set on the source RenderingRule is carried across.
                    ruleCopy = new RenderingRule
                                   {
                                       FeatureSelector = renderingRule.FeatureSelector,
                                       StartingCommand = renderingRule.StartingCommand
                                   };
                }
                // Rules of other kinds cannot be copied; they are shared and keep their owner.
                if (ruleCopy != rule)
                {
                    ruleCopy.AssignOwnerRuleset(this);
                }
                rules.Add(ruleCopy);
            }
        }

        private void OnRulesUpdated()
        {
            // Reading the delegate into a local first means a handler removed between the null
            // check and the call cannot cause a null call.
            EventHandler handler = RulesUpdated;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
