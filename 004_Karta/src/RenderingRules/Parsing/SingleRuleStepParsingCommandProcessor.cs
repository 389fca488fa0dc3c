/*
 * Parses the steps of a rendering rule into a linked graph of commands. A step can be define,
 * draw, if, elseif, else, for, elsefor or stop. AssignCommand links each new command either as the
 * rule's starting command or as the NextCommand of the previous step. It also takes the parent
 * command from an enclosing decision or filter processor. elseif, elsefor and else instead extend
 * the NegativeFlowCommand chain of the preceding 'if' or 'for'. Block commands return a new
 * processor for their nested lines.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Valtenor.Common.Parsing;
using Valtenor.OsmLibrary.Features;
using Valtenor.OsmLibrary.Parsing;
using Valtenor.OsmLibrary.Specifications;

namespace Karta.RenderingRules.Parsing {
    public class SingleRuleStepParsingCommandProcessor : RenderingRulesParsingCommandProcessorBase {
        /// <summary>
        /// Used for the first step of a rule: the first assigned command becomes
        /// rule.StartingCommand.
        /// </summary>
        public SingleRuleStepParsingCommandProcessor(RenderingRule rule, IRenderingRulesParsingCommandProcessor parentProcessor)
                : base(parentProcessor) {
            this.rule = rule;
        }

        /// <summary>
        /// Used when steps follow an existing command: the first assigned command becomes
        /// previousCommand.NextCommand.
        /// </summary>
        public SingleRuleStepParsingCommandProcessor(IRenderingRuleCommand previousCommand, IRenderingRulesParsingCommandProcessor parentProcessor)
                : base(parentProcessor) {
            this.previousCommand = previousCommand;
        }

        #region RenderingRulesParsingCommandProcessorBase members

        /// <summary>
        /// The indentation is not checked here; the state machine chooses this processor by
        /// indentation before calling it.
        /// </summary>
        public override IRenderingRulesParsingCommandProcessor Process(Token nameToken,
                                                                       Token valueToken,
                                                                       int indentation) {
            return ProcessCommand(nameToken, valueToken);
        }

        #endregion

        public IRenderingRuleCommand PreviousCommand {
            get { return previousCommand; }
            set { previousCommand = value; }
        }

        /// <summary>
        /// Dispatch is case-insensitive. Unknown names end parsing through ProcessUnknownCommand.
        /// </summary>
        protected IRenderingRulesParsingCommandProcessor ProcessCommand(Token nameToken,
                                                                        Token valueToken) {
            if (valueToken != null)
                valueToken.TrimStringValue();

            switch (NameLower(nameToken)) {
                case "define":
                    return ProcessDefineCommand(nameToken, valueToken);
                case "draw":
                    return ProcessDrawCommand(nameToken, valueToken);
                case "else":
                    return ProcessElseCommand(nameToken, valueToken);
                case "elsefor":
                    return ProcessElseForCommand(nameToken, valueToken);
                case "elseif":
                    return ProcessElseIfCommand(nameToken, valueToken);
                case "for":
                    return ProcessForCommand(nameToken, valueToken);
                case "if":
                    return ProcessIfCommand(nameToken, valueToken);
                case "stop":
                    return ProcessStopCommand(nameToken, valueToken);

                default:
                    return ProcessUnknownCommand(nameToken, valueToken);
            }
        }

        /// <summary>
        /// 'define' takes no value. Its nested property lines go to the returned
        /// DefineCommandProcessor, which fills the new DefinePropertiesCommand.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "nameToken")]
        protected IRenderingRulesParsingCommandProcessor ProcessDefineCommand(Token nameToken,
                                                                              Token valueToken) {
            if (!AssertValueIsNotSpecified(valueToken))
                return null;

            var command = new DefinePropertiesCommand(ParentProcessor.ParsingContext.RenderingPropertiesRegistry);
            AssignCommand(command);

            return new DefineCommandProcessor(command, this);
        }

        protected IRenderingRulesParsingCommandProcessor ProcessDrawCommand(Token nameToken,
                                                                            Token valueToken) {
            if (!AssertValueIsSpecified(nameToken, valueToken, "Draw symbol name is missing"))
                return null;

            var symbolName = (string) valueToken.Value;

            // The symbol name must be supported by the parsing context. An unsupported name is a
            // fatal error reported at the value token.
            if (!ParsingContext.IsDrawingSymbolSupported(symbolName)) {
                string errorMessage = string.Format(CultureInfo.InvariantCulture,
                                                    "Drawing symbol '{0}' is not supported", symbolName);
                ParsingContext.ParsingResult.AddEvent(ParsingEventSeverity.Error, errorMessage, valueToken);
                ParsingContext.ParsingResult.IsFinished = true;
                return null;
            }

            var command = new DrawSymbolCommand();
            command.SymbolName = symbolName;
            AssignCommand(command);

            // draw opens no block, so this processor stays current and the next step is chained
            // after the draw command.
            return this;
        }

        /// <summary>
        /// 'else' needs the last assigned command of this processor to be an 'if' or a 'for'
        /// command. elseif and elsefor do not pass through AssignCommand, so previousCommand still
        /// holds that 'if' or 'for' after them.
        /// </summary>
        protected IRenderingRulesParsingCommandProcessor ProcessElseCommand(Token nameToken,
                                                                            Token valueToken) {
            if (previousCommand == null ||
                    !(previousCommand is DecisionCommand || previousCommand is FilterCommand)) {
                ParsingContext.ParsingResult.AddEvent(ParsingEventSeverity.Error,
                                                      "'else' command can only be used after the 'for', 'elsefor', 'if' and 'elseif' commands",
                                                      nameToken);
                ParsingContext.ParsingResult.IsFinished = true;
                return null;
            }

            if (!AssertValueIsNotSpecified(valueToken))
                return null;

            // The else branch attaches to the last link in the negative-flow chain. For example,
            // in 'if A / elseif B / else', it attaches to B. It passes false as the third
            // argument, where if, for, elseif and elsefor pass true.
            if (previousCommand is DecisionCommand) {
                return
                        new DecisionCommandProcessor(FindDeepestDecisionNegativeFlow(previousCommand), this, false);
            }

            if (previousCommand is FilterCommand) {
                return new FilterCommandProcessor(FindDeepestFilterNegativeFlow(previousCommand), this, false);
            }

            throw new InvalidOperationException();
        }

        /// <summary>
        /// Needs the last assigned command to be a 'for' command. The new filter is appended at the
        /// end of that command's negative-flow chain.
        /// </summary>
        protected IRenderingRulesParsingCommandProcessor ProcessElseForCommand(Token nameToken,
                                                                               Token valueToken) {
            if (previousCommand == null || !(previousCommand is FilterCommand)) {
                ParsingContext.ParsingResult.AddEvent(ParsingEventSeverity.Error,
                                                      "'elsefor' command can only be used after the 'for' command",
                                                      nameToken);
                ParsingContext.ParsingResult.IsFinished = true;
                return null;
            }

            if (!AssertValueIsSpecified(nameToken, valueToken, "'elsefor' condition is missing"))
                return null;

            var filterCommand = new FilterCommand();
            ISpatialCondition condition = ParseCondition(valueToken);
            if (ParsingContext.ParsingResult.IsFinished)
                return null;

            filterCommand.Filter = condition;

            // With 'for A / elsefor B / elsefor C', previousCommand is still A. This call walks A
            // to B, and C is then attached as B's NegativeFlowCommand.
            FilterCommand previousFilterCommand = FindDeepestFilterNegativeFlow(previousCommand);
            previousFilterCommand.NegativeFlowCommand = filterCommand;
            filterCommand.ParentCommand = previousFilterCommand;

            return new FilterCommandProcessor(filterCommand, this, true);
        }

        /// <summary>
        /// Like elsefor, but for decision commands. The new command takes a feature selector as its
        /// condition instead of a spatial condition.
        /// </summary>
        protected IRenderingRulesParsingCommandProcessor ProcessElseIfCommand(Token nameToken,
                                                                              Token valueToken) {
            if (previousCommand == null || !(previousCommand is DecisionCommand)) {
                ParsingContext.ParsingResult.AddEvent(ParsingEventSeverity.Error,
                                                      "'elseif' command can only be used after the 'if' command",
                                                      nameToken);
                ParsingContext.ParsingResult.IsFinished = true;
                return null;
            }

            if (!AssertValueIsSpecified(nameToken, valueToken, "'elseif' condition is missing"))
                return null;

            var ifCommand = new DecisionCommand();
            ifCommand.Selector = ParseFeatureSelector(valueToken);

            // For 'if A / elseif B / elseif C', the first elseif sets A.NegativeFlowCommand to B.
            // The second finds B as the deepest link and sets B.NegativeFlowCommand to C.
            DecisionCommand previousDecisionCommand = FindDeepestDecisionNegativeFlow(previousCommand);
            previousDecisionCommand.NegativeFlowCommand = ifCommand;
            ifCommand.ParentCommand = previousDecisionCommand;

            return new DecisionCommandProcessor(ifCommand, this, true);
        }

        /// <summary>
        /// The condition is parsed before the command is linked. If the result has been marked
        /// finished, nothing is assigned and null is returned.
        /// </summary>
        protected IRenderingRulesParsingCommandProcessor ProcessForCommand(Token nameToken,
                                                                           Token valueToken) {
            if (!AssertValueIsSpecified(nameToken, valueToken, "'for' condition is missing"))
                return null;

            var command = new FilterCommand();
            ISpatialCondition condition = ParseCondition(valueToken);
            if (ParsingContext.ParsingResult.IsFinished)
                return null;

            command.Filter = condition;
            AssignCommand(command);

            return new FilterCommandProcessor(command, this, true);
        }

        /// <summary>
        /// The selector is parsed with FeatureSelectorParser. The command is chained as a normal
        /// step, and its nested lines go to the returned DecisionCommandProcessor.
        /// </summary>
        protected IRenderingRulesParsingCommandProcessor ProcessIfCommand(Token nameToken,
                                                                          Token valueToken) {
            if (!AssertValueIsSpecified(nameToken, valueToken, "'if' condition is missing"))
                return null;

            var command = new DecisionCommand();
            command.Selector = ParseFeatureSelector(valueToken);

            AssignCommand(command);
            return new DecisionCommandProcessor(command, this, true);
        }

        /// <summary>
        /// 'stop' takes no value.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "nameToken")]
        protected IRenderingRulesParsingCommandProcessor ProcessStopCommand(Token nameToken,
                                                                            Token valueToken) {
            if (!AssertValueIsNotSpecified(valueToken))
                return null;

            var command = new StopProcessingCommand();
            AssignCommand(command);

            // Returning the parent moves the current processor up one level.
            return ParentProcessor;
        }

        /// <summary>
        /// Links the new command into the rule's command graph and makes it the previous command,
        /// so the next step is chained after it. If this processor sits under a decision or filter
        /// processor, that processor's command becomes the new command's parent.
        /// </summary>
        protected virtual void AssignCommand(IRenderingRuleCommand command) {
            if (ParentProcessor is DecisionCommandProcessor)
                command.ParentCommand = (ParentProcessor as DecisionCommandProcessor).DecisionCommand;
            else if (ParentProcessor is FilterCommandProcessor)
                command.ParentCommand = (ParentProcessor as FilterCommandProcessor).FilterCommand;

            // Exactly one of rule and previousCommand is expected to be set: rule only before the
            // first step, and previousCommand after it.
            if (rule != null)
                rule.StartingCommand = command;
            else if (previousCommand != null)
                previousCommand.NextCommand = command;
            else
                throw new InvalidOperationException();

            // Clearing rule ensures only the first step becomes StartingCommand; every later step
            // goes through NextCommand.
            rule = null;
            previousCommand = command;
        }

        /// <summary>
        /// Follows NegativeFlowCommand links to the last one. The cast assumes every link is a
        /// DecisionCommand, as ProcessElseIfCommand builds them.
        /// </summary>
        private static DecisionCommand FindDeepestDecisionNegativeFlow(IRenderingRuleCommand command) {
            var ifCommand = (DecisionCommand) command;
            if (ifCommand.NegativeFlowCommand == null)
                return ifCommand;

            return FindDeepestDecisionNegativeFlow(ifCommand.NegativeFlowCommand);
        }

        /// <summary>
        /// Same walk for filter chains. Each link is cast to FilterCommand, as
        /// ProcessElseForCommand builds them.
        /// </summary>
        private static FilterCommand FindDeepestFilterNegativeFlow(IRenderingRuleCommand command) {
            var filterCommand = (FilterCommand) command;
            if (filterCommand.NegativeFlowCommand == null)
                return filterCommand;

            return FindDeepestFilterNegativeFlow(filterCommand.NegativeFlowCommand);
        }

        /// <summary>
        /// Parses a spatial condition with SpatialConditionsParserUsingCocoR, using the context's
        /// registry of condition functions.
        /// </summary>
        private ISpatialCondition ParseCondition(Token valueToken) {
            ISpatialConditionsParser parser = new SpatialConditionsParserUsingCocoR(ParsingContext.SpatialConditionFunctionsRegistry);

            var text = valueToken.Value.ToString();
            // The sub-parser's context starts at the value token's text position, so the errors it
            // reports keep their line and column in the rules text.
            var parsingContext = new ParsingContext(valueToken.TextPosition);
            parser.Parse(text, parsingContext);

            var errorMessageSuffix = string.Format(CultureInfo.InvariantCulture,
                                                   " in condition '{0}'", text);
            // Errors are copied into the shared result with the condition text appended, for
            // example " in condition 'x'", so the message shows which condition failed.
            RegisterExternalParsingErrors(parsingContext, errorMessageSuffix);

            // parser.Value is returned even when errors were registered; the callers check
            // IsFinished before they use it.
            return parser.Value;
        }

        private IRenderingRuleCommand previousCommand;
        private RenderingRule rule;
    }
}
