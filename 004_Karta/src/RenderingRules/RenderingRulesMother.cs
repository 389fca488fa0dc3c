/*
 * Builds a rendering ruleset from rules text. A parsing state machine is assembled from services
 * fetched from the chest, and a parser is created from it and the properties registry. The outcome
 * is kept for the Rules and ParsingResult getters. The parse methods return the same instance, so
 * parsing and reading the result can be chained.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using Valtenor.Common;
using Valtenor.Common.FileSystem;
using Valtenor.Common.Parsing;
using Valtenor.OsmLibrary.Specifications.SpatialFunctions;
using Karta.Extensibility;
using Karta.RenderingRules.Parsing;
using Karta.RenderingRules.Templating;
using TreasureChest;


namespace Karta.RenderingRules
{
    public class RenderingRulesMother
    {
        private readonly IChest chest;

        /// <summary>
        /// Null until a parse method has run, so reading Rules before the first parse throws. Each
        /// parse replaces the previous result.
        /// </summary>
        private ParsingResult<IRenderingRuleset> parsingResult;

        public RenderingRulesMother(IChest chest)
        {
            this.chest = chest;
        }

        public IRenderingRuleset Rules
        {
            get
            {
                return parsingResult.ParsedObject;
            }
        }

        public ParsingResult<IRenderingRuleset> ParsingResult
        {
            get
            {
                return parsingResult;
            }
        }

        public RenderingRulesMother ParseRulesFile(string fileName)
        {
            // The file is read as UTF-8, and the directory of its absolute path becomes the base
            // directory. For a relative name such as rules/main.txt, that is the absolute path of
            // the rules folder.
            return ParseRulesString(File.ReadAllText(fileName, Encoding.UTF8), Path.GetDirectoryName(Path.GetFullPath(fileName)));
        }

        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "string")]
        public RenderingRulesMother ParseRulesString(string rulesString)
        {
            // Uses an empty base directory, because text that did not come from a file has no
            // directory of its own.
            return ParseRulesString(rulesString, string.Empty);
        }

        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "string")]
        public RenderingRulesMother ParseRulesString(string rulesString, string rulesBaseDir)
        {
            var parsingStateMachine = CreateParsingStateMachine();

            using (var chestLease = this.chest.Fetch<IRenderingPropertiesRegistry>())
            {
                var parser = new RenderingRulesParser(parsingStateMachine, chestLease.Instance);
                // Receives either the directory derived from the rules file path or an empty
                // string for plain rule text.
                parser.Initialize(rulesBaseDir);

                this.parsingResult = parser.Parse(rulesString);

                return this;
            }
        }

        private RenderingRulesParsingStateMachine CreateParsingStateMachine()
        {
            // This lease is separate from the one taken in ParseRulesString. It is disposed when
            // this method returns, after the parsing context has been built from its instance.
            using (var renderingPropertiesRegistryLease = this.chest.Fetch<IRenderingPropertiesRegistry>())
            {
                var fileSystem = this.chest.Fetch<IFileSystem>().Instance;
                var renderingPropertiesRegistry = renderingPropertiesRegistryLease.Instance;
                var scriptEngine = this.chest.Fetch<IPythonScriptEngine>().Instance;
                var spatialConditionFunctionsRegistry = this.chest.Fetch<ISpatialConditionFunctionsRegistry>().Instance;

                var templatingEngine = new TemplatingEngine(null, null);

                var parsingContext = new RenderingRulesParsingContext(
                    fileSystem,
                    renderingPropertiesRegistry,
                    scriptEngine,
                    spatialConditionFunctionsRegistry,
                    templatingEngine);

                var parsingStateMachine = new RenderingRulesParsingStateMachine(parsingContext);

                return parsingStateMachine;
            }
        }
    }
}
