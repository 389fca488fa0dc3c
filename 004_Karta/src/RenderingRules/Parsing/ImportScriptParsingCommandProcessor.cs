/*
 * Handles an import-script statement. ProcessImmediate loads and checks the named script through
 * the parsing context and, on success, records it on the parsed ruleset. Process rejects any line
 * nested beneath the statement and ends parsing.
 */
using Valtenor.Common.Parsing;

namespace Karta.RenderingRules.Parsing
{
    public class ImportScriptParsingCommandProcessor : RenderingRulesParsingCommandProcessorBase
    {
        public ImportScriptParsingCommandProcessor(IRenderingRulesParsingCommandProcessor parentProcessor)
            : base(parentProcessor)
        {
        }

        public bool ProcessImmediate(Token nameToken, Token valueToken)
        {
            // Returns false without loading anything when no file name is given.
            if (!AssertValueIsSpecified(nameToken, valueToken, "Missing script file name"))
                return false;
            string scriptFileName = (string)valueToken.Value;
            ImportedScriptData data = ParsingContext.LoadAndValidatePythonScript(scriptFileName, nameToken, valueToken);
            // Null means the load failed and the context has already recorded the error, so
            // nothing is added.
            if (data != null)
            {
                ParsingContext.ParsingResult.ParsedObject.AddScriptImport(data);
                return true;
            }
            return false;
        }

        public override IRenderingRulesParsingCommandProcessor Process(Token nameToken, Token valueToken,
                                                                       int indentation)
        {
            ParsingContext.ParsingResult.AddEvent(ParsingEventSeverity.Error,
                                                  "import-script does not support nested statements",
                                                  nameToken);
            // Marking the result finished and returning null stops parsing at the first nested
            // line.
            ParsingContext.ParsingResult.IsFinished = true;
            return null;
        }
    }
}
