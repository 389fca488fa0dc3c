/*
 * Handles DashStyle enum property values through EnumTypeHandlerBase, named "dash style".
 */
using Valtenor.Common.Props.PropertyTypes;
using Karta.Painting;

namespace Karta.RenderingRules.PropertyTypes
{
	public class DashStyleTypeHandler : EnumTypeHandlerBase<DashStyle>
	{
		public override string TypeHumanName
		{
			get { return "dash style"; }
		}
	}
}
