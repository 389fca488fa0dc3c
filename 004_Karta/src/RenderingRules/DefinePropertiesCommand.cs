using System;
using System.Globalization;
using Valtenor.Common.Parsing;
using log4net;

namespace Karta.RenderingRules
{
    /// <summary>
    /// Rule step <c>define</c>: sets rendering properties for the following steps of the chain
    /// (they are merged into the processing context, overriding earlier values).
    /// </summary>
    public class DefinePropertiesCommand : RenderingRuleCommandBase
    {
        private static readonly ILog log = LogManager.GetLogger(typeof (DefinePropertiesCommand));
        private readonly RenderingPropertiesDictionary properties;

        public DefinePropertiesCommand(IRenderingPropertiesRegistry renderingPropertiesRegistry)
        {
            properties = new RenderingPropertiesDictionary(renderingPropertiesRegistry);
        }

        /// <summary>
        /// The properties this step defines.
        /// </summary>
        public RenderingPropertiesDictionary Properties
        {
            get { return properties; }
        }

        /// <summary>
        /// Validates (when the registry knows the property) and adds a property given as text.
        /// Properties the registry does not know are kept as plain strings.
        /// </summary>
        public void DefineProperty(IRenderingPropertiesRegistry renderingPropertiesRegistry, string name, string value, ParsingContext parsingContext)
        {
            ParsingContext actualParsingContext = parsingContext ?? new ParsingContext();
            if (renderingPropertiesRegistry.HasProperty(name))
            {
                renderingPropertiesRegistry.ValidateProperty(name, value, actualParsingContext, true);
            }
            properties.ParseAndAddProperty(name, value, actualParsingContext);
        }

        public override void Execute(IRenderingRulesProcessingContext context)
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Execute (context='{0}', properties={1})", context, properties.DefinedPropertiesCount);
            }

            context.MergeProperties(properties);
            ExecuteNextCommandIfAvailable(context);
        }

        public override void Dump(int depth, Action<int, string> dumpAction)
        {
            dumpAction(depth, string.Format(CultureInfo.InvariantCulture, "Define ({0} properties)", properties.DefinedPropertiesCount));
            base.Dump(depth, dumpAction);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "DefinePropertiesCommand (properties={0}){1}{2}",
                                 properties.DefinedPropertiesCount, Environment.NewLine, NextCommand);
        }
    }
}
