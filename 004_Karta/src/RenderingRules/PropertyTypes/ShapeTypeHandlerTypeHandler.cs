/*
 * Handles ShapeType enum property values through EnumTypeHandlerBase, named "shape type".
 */
using Valtenor.Common.Props.PropertyTypes;
using Karta.MapElements;

namespace Karta.RenderingRules.PropertyTypes
{
	public class ShapeTypeHandlerTypeHandler : EnumTypeHandlerBase<ShapeType>
	{
		public override string TypeHumanName
		{
			get { return "shape type"; }
		}
	}
}
