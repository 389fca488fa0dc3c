namespace Karta.RenderingRules.Builders
{
    public class DrawCommandBuilder : RenderingRuleCommandBuilderBase<DrawSymbolCommand>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="parentBuilder">Parent builder.</param>
        /// <param name="symbolName">Name of the symbol to execute.</param>
        public DrawCommandBuilder(IRenderingRuleCommandBuilder parentBuilder, string symbolName) : base(parentBuilder)
        {
            Command = new DrawSymbolCommand();
            ((DrawSymbolCommand) Command).SymbolName = symbolName;
        }
    }
}
