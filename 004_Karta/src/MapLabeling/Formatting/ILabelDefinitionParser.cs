using Valtenor.Common.Parsing;

namespace Karta.MapLabeling.Formatting
{
	/// <summary>
	/// Parses a label template text (tag references, quoted literal texts and <c>@function(...)</c>
	/// calls) into a <see cref="LabelDefinition"/>.
	/// </summary>
	public interface ILabelDefinitionParser : IParser<LabelDefinition>
	{
	}
}
