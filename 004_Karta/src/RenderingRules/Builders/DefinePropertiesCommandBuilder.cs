using System.Globalization;

namespace Karta.RenderingRules.Builders
{
    public class DefinePropertiesCommandBuilder : RenderingRuleCommandBuilderBase<DefinePropertiesCommand>
    {
        private readonly IRenderingPropertiesRegistry renderingPropertiesRegistry;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="parentBuilder">Parent builder.</param>
        /// <param name="renderingPropertiesRegistry">Rendering properties registry</param>
        public DefinePropertiesCommandBuilder(IRenderingRuleCommandBuilder parentBuilder, IRenderingPropertiesRegistry renderingPropertiesRegistry) : base(parentBuilder)
        {
            this.renderingPropertiesRegistry = renderingPropertiesRegistry;
            Command = new DefinePropertiesCommand(renderingPropertiesRegistry);
        }

        /// <summary>
        /// Defines and sets (e.g. overwrites) a new property.
        /// </summary>
        /// <param name="name">Property's name.</param>
        /// <param name="value">Property value.</param>
        /// <returns>This instance of DefinePropertiesCommandBuilder.</returns>
        public DefinePropertiesCommandBuilder Property(string name, string value)
        {
            // A null parsing context is passed to the command.
            Command.DefineProperty(renderingPropertiesRegistry, name, value, null);
            return this;
        }

        /// <summary>
        /// Defines and sets (e.g. overwrites) a new property.
        /// </summary>
        /// <param name="name">Property's name.</param>
        /// <param name="value">Property value.</param>
        /// <returns>This instance of DefinePropertiesCommandBuilder.</returns>
        public DefinePropertiesCommandBuilder Property(string name, double value)
        {
            // Invariant culture keeps the decimal point a dot whatever the user's locale; for
            // example, 1.5 becomes "1.5" and not "1,5".
            Command.DefineProperty(renderingPropertiesRegistry, name, value.ToString(CultureInfo.InvariantCulture), null);
            return this;
        }
    }
}
