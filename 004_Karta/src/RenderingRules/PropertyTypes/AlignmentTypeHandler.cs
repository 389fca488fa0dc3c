/*
 * Handles Alignment enum property values through EnumTypeHandlerBase and reports the type as
 * "alignment".
 */
using Valtenor.Common.Props.PropertyTypes;

namespace Karta.RenderingRules.PropertyTypes
{
	public class AlignmentTypeHandler : EnumTypeHandlerBase<Alignment>
	{
		public override string TypeHumanName
		{
			get { return "alignment"; }
		}
	}
}
