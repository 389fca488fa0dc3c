/*
 * Builds rule type handlers in two ways. The generic path creates the two handler types that need
 * a collaborator, passing in the shape definition parser or the label functions registry stored at
 * construction. The Type-based path relies on reflection and a public parameterless constructor.
 */
using System;
using Valtenor.Common.Misc;
using Valtenor.Common.Props;
using Karta.MapElements.ShapeDefinitions;
using Karta.MapLabeling.Formatting.LabelFunctions;
using Karta.RenderingRules.PropertyTypes;

namespace Karta.RenderingRules
{
	public class DumbTypeHandlersFactory : ITypeHandlersFactory
	{
		public DumbTypeHandlersFactory()
		{
		}

		public DumbTypeHandlersFactory(
			IShapeDefinitionParser shapeDefinitionParser,
			ILabelFunctionsRegistry labelFunctionsRegistry)
		{
			this.shapeDefinitionParser = shapeDefinitionParser;
			this.labelFunctionsRegistry = labelFunctionsRegistry;
		}

		/// <summary>
		/// Only an exact type match is handled, so a subclass of either handler throws
		/// NotImplementedException like any other type. The double cast through object lets the
		/// concrete handler be returned as the generic parameter.
		/// </summary>
		public TTypeHandler CreateTypeHandlerGeneric<TTypeHandler>() where TTypeHandler : ITypeHandler
		{
			if (typeof(TTypeHandler) == typeof(ShapeDefinitionTypeHandler))
			{
				return (TTypeHandler)(object)new ShapeDefinitionTypeHandler(shapeDefinitionParser);
			}
			if (typeof(TTypeHandler) == typeof(LabelDefinitionTypeHandler))
			{
				return (TTypeHandler)(object)new LabelDefinitionTypeHandler(labelFunctionsRegistry);
			}
			throw new NotImplementedException();
		}

		public ITypeHandler CreateTypeHandler(Type typeHandlerType)
		{
			return (ITypeHandler)Activator.CreateInstance(typeHandlerType);
		}

		public void Destroy(object component)
		{
			throw new NotImplementedException();
		}

		private readonly IShapeDefinitionParser shapeDefinitionParser;
		private readonly ILabelFunctionsRegistry labelFunctionsRegistry;
	}
}
