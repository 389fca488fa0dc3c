using Karta.MapLabeling.Formatting.LabelFunctions;
using Karta.RenderingRules;

namespace Karta.MapLabeling.Formatting
{
	/// <summary>
	/// State shared while label texts are built and validated: the label functions and the
	/// rendering properties of the element being labelled.
	/// </summary>
	public class LabelProcessingContext : ILabelProcessingContext
	{
		public LabelProcessingContext(ILabelFunctionsRegistry functionsRegistry)
		{
			this.functionsRegistry = functionsRegistry;
		}

		public RenderingPropertiesDictionary RenderingProperties
		{
			get { return renderingProperties; }
		}

		public ILabelFunctionsRegistry FunctionsRegistry
		{
			get { return functionsRegistry; }
		}

		public void SetRenderingProperties(RenderingPropertiesDictionary renderingProperties)
		{
			this.renderingProperties = renderingProperties;
		}

		#region Private fields

		private readonly ILabelFunctionsRegistry functionsRegistry;
		private RenderingPropertiesDictionary renderingProperties;

		#endregion
	}
}
