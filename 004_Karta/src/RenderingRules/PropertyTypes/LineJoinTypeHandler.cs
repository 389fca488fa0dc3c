/*
 * Handles LineJoin enum property values through EnumTypeHandlerBase, named "line join".
 */
using Valtenor.Common.Props.PropertyTypes;
using Karta.Painting;

namespace Karta.RenderingRules.PropertyTypes
{
	public class LineJoinTypeHandler : EnumTypeHandlerBase<LineJoin>
	{
		public override string TypeHumanName
		{
			get { return "line join"; }
		}
	}
}
