/*
 * A rendering ruleset holding imported scripts, feature references, shared properties and an
 * ordered rule list, plus the original rules text and a base directory. The Add methods extend
 * those collections; Clone returns a ruleset and CopyFrom takes another ruleset as its source.
 * RulesUpdated is an event with a plain EventHandler.
 */
using System;
using System.Collections.Generic;
using Valtenor.Common.Parsing;
using Valtenor.OsmLibrary.Features;
using Valtenor.OsmLibrary.Specifications;

namespace Karta.RenderingRules
{
    /// <summary>
    /// A rendering ruleset.
    /// </summary>
    public interface IRenderingRuleset
    {
        ICollection<ImportedScriptData> ImportedScripts
        {
            get;
        }

        ICollection<FeatureReference> Features
        {
            get;
        }

        RenderingPropertiesDictionary Properties
        {
            get;
        }

        IList<IRenderingRule> Rules
        {
            get;
        }

        /// <summary>
        /// OriginalRulesText and BaseDirectory are the only settable properties in this contract.
        /// </summary>
        string OriginalRulesText
        {
            get;
            set;
        }

        string BaseDirectory
        {
            get;
            set;
        }

        event EventHandler RulesUpdated;

        void AddFeature(FeatureReference featureReference);

        void AddRule(IRenderingRule rule);

        void AddScriptImport(ImportedScriptData scriptData);

        IRenderingRuleset Clone();

        void CopyFrom(IRenderingRuleset fromRules);

        void Dump(int depth, Action<int, string> dumpAction);
    }
}
