/*
 * Routes each parsed 'name[: value]' line to the command processor that owns its indentation
 * level. The processor chain from the root to the current processor acts as a stack, with index 0
 * holding the root. A line at the same or a shallower indentation returns to the ancestor at that
 * index. A line one level deeper goes to the processor that the previous line returned. A jump of
 * more than one level is an error. Initialize must run before Process.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Valtenor.Common;
using Valtenor.Common.Parsing;
using log4net;

namespace Karta.RenderingRules.Parsing {
    public class RenderingRulesParsingStateMachine {
        private static readonly ILog log = LogManager.GetLogger(typeof(RenderingRulesParsingStateMachine));

        public RenderingRulesParsingStateMachine(IRenderingRulesParsingContext parsingContext) {
            this.parsingContext = parsingContext;
        }

        /// <summary>
        /// Gives the shared context the new result, then starts from a fresh root processor at
        /// indentation 0.
        /// </summary>
        public void Initialize(ParsingResult<IRenderingRuleset> result) {
            parsingContext.SetParsingResult(result);

            currentIndentation = 0;
            currentCommandProcessor = new RootRenderingRulesParsingCommandProcessor(parsingContext);
        }

        /// <summary>
        /// Rebuilds the chain on every call by following ParentProcessor from the current processor
        /// and inserting at the front. As a result, processors[i] is the processor that owns
        /// indentation level i.
        /// </summary>
        public void Process(Token nameToken, Token valueToken, int tokenIndentation) {
            var processors = new List<IRenderingRulesParsingCommandProcessor>();
            for (IRenderingRulesParsingCommandProcessor processor = currentCommandProcessor; processor != null; processor = processor.ParentProcessor)
                processors.Insert(0, processor);

            // For example, a line at indentation 3 directly after one at indentation 1 is reported
            // as 'Wrong indentation' and ends parsing.
            if (tokenIndentation - currentIndentation > 1) {
                parsingContext.ParsingResult.AddEvent(ParsingEventSeverity.Error, "Wrong indentation",
                                                      nameToken.TextPosition);
                parsingContext.ParsingResult.IsFinished = true;
                return;
            }

            // A line that is not deeper than the previous one closes the deeper blocks. For
            // example, after 'rules' (0), 'target' (1) and a step (2), a line at indentation 1
            // goes back to processors[1], the rules processor.
            if (tokenIndentation <= currentIndentation) {
                if (tokenIndentation >= processors.Count) {
                    log.ErrorFormat(CultureInfo.InvariantCulture,
                                    "Error: indentation={0}, processors.Count={1}, nameToken={2}, valueToken={3}",
                                    tokenIndentation, processors.Count, nameToken, valueToken);
                    throw new InvalidOperationException("something wrong");
                }

                // When the line is exactly one level deeper, this branch is skipped and the
                // processor returned by the previous line handles it.
                currentCommandProcessor = processors[tokenIndentation];
            }

            // Whatever the processor returns becomes current, so a block-opening command decides
            // which processor handles the lines nested under it.
            currentCommandProcessor = currentCommandProcessor.Process(nameToken, valueToken, tokenIndentation);

            currentIndentation = tokenIndentation;
        }

        private int currentIndentation;
        private IRenderingRulesParsingCommandProcessor currentCommandProcessor;
        private readonly IRenderingRulesParsingContext parsingContext;
    }
}
