/*
 * Handles LineOffsetSides enum property values through EnumTypeHandlerBase, named "line offset
 * sides".
 */
using Valtenor.Common.Props.PropertyTypes;
using Karta.Painting;

namespace Karta.RenderingRules.PropertyTypes
{
	public class LineOffsetSidesTypeHandler : EnumTypeHandlerBase<LineOffsetSides>
	{
		public override string TypeHumanName
		{
			get { return "line offset sides"; }
		}
	}
}
