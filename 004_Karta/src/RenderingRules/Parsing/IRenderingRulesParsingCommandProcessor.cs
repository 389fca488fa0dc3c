/*
 * Process returns a processor, so one name/value pair at a given indentation can hand parsing over
 * to another processor, such as ParentProcessor.
 */
using Valtenor.Common.Parsing;

namespace Karta.RenderingRules.Parsing {
    public interface IRenderingRulesParsingCommandProcessor {
        IRenderingRulesParsingContext ParsingContext { get; }

        IRenderingRulesParsingCommandProcessor ParentProcessor { get; }

        IRenderingRulesParsingCommandProcessor Process(Token nameToken, Token valueToken, int indentation);
    }
}
