using System;
using System.Globalization;
using Valtenor.OsmLibrary.Features;
using log4net;

namespace Karta.RenderingRules
{
    /// <summary>
    /// Rule step <c>draw</c>: turns the processed feature (as filtered so far) into map elements of
    /// the named symbol, through the templating engine, using the properties defined so far.
    /// </summary>
    public class DrawSymbolCommand : RenderingRuleCommandBase
    {
        private static readonly ILog log = LogManager.GetLogger(typeof (DrawSymbolCommand));
        private string symbolName;

        public DrawSymbolCommand()
        {
        }

        /// <summary>
        /// Name of the symbol template (line, fill, text, icon, shape, shield, contour).
        /// </summary>
        public string SymbolName
        {
            get { return symbolName; }
            set { symbolName = value; }
        }

        public override void Execute(IRenderingRulesProcessingContext context)
        {
            IFeature feature = context.FetchProcessedFeature();

            // A feature with no data in the layer draws nothing, but the chain goes on.
            if (feature != null && !feature.IsEmpty)
            {
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("Drawing symbol '{0}' for feature '{1}'", symbolName, feature.Name);
                }

                // The elements get their own copy of the properties, so later define steps of the
                // chain do not change what was already drawn.
                var symbolData = new SymbolData(feature, context.MapDataLayer,
                                                (RenderingPropertiesDictionary) context.Properties.Clone(),
                                                context.ImportedPythonScript);
                context.TemplatingEngine.ApplySymbolTemplate(context.MapPaintingSlotsRegistry, symbolName, symbolData);
            }

            ExecuteNextCommandIfAvailable(context);
        }

        public override void Dump(int depth, Action<int, string> dumpAction)
        {
            dumpAction(depth, string.Format(CultureInfo.InvariantCulture, "Draw ('{0}')", symbolName));
            base.Dump(depth, dumpAction);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "DrawSymbolCommand (symbol='{0}'){1}{2}",
                                 symbolName, Environment.NewLine, NextCommand);
        }
    }
}
