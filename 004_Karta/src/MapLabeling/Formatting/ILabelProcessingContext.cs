/*
 * Context passed to label parts and functions, giving the current rendering properties, which only
 * SetRenderingProperties in this contract changes, and the label functions registry.
 */
using Karta.MapLabeling.Formatting.LabelFunctions;
using Karta.RenderingRules;

namespace Karta.MapLabeling.Formatting
{
    public interface ILabelProcessingContext
    {
        RenderingPropertiesDictionary RenderingProperties
        {
            get;
        }

        ILabelFunctionsRegistry FunctionsRegistry
        {
            get;
        }

        void SetRenderingProperties(
            RenderingPropertiesDictionary renderingProperties);
    }
}
