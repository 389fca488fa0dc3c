/*
 * Shared state for rules parsing. It holds the ruleset parsing result and exposes the registries
 * for rendering properties and spatial condition functions. It also checks drawing symbol names,
 * property values and imported script files.
 */
using Valtenor.Common.Parsing;
using Valtenor.OsmLibrary.Specifications.SpatialFunctions;

namespace Karta.RenderingRules.Parsing {
    public interface IRenderingRulesParsingContext {
        ParsingResult<IRenderingRuleset> ParsingResult { get; }

        IRenderingPropertiesRegistry RenderingPropertiesRegistry { get; }

        ISpatialConditionFunctionsRegistry SpatialConditionFunctionsRegistry { get; }

        bool IsDrawingSymbolSupported(string drawingSymbolName);

        void SetParsingResult(ParsingResult<IRenderingRuleset> result);

        void ValidateProperty(string propertyName, string propertyValue, ParsingContext parsingContext, bool usedLocally);

        ImportedScriptData LoadAndValidatePythonScript(string scriptFileName, Token nameToken, Token valueToken);
    }
}
