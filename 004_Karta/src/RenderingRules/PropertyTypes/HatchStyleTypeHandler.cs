/*
 * Handles HatchStyle enum property values through EnumTypeHandlerBase, named "hatch style".
 */
using Valtenor.Common.Props.PropertyTypes;
using Karta.Painting;

namespace Karta.RenderingRules.PropertyTypes
{
	public class HatchStyleTypeHandler : EnumTypeHandlerBase<HatchStyle>
	{
		public override string TypeHumanName
		{
			get { return "hatch style"; }
		}
	}
}
