using Valtenor.Common.Parsing;

namespace Karta.MapElements.ShapeDefinitions
{
	/// <summary>
	/// Parses the ';'-separated custom shape text (e.g. "m:0,0;l:10,0,10,10;z") into a
	/// <see cref="ShapeDefinition"/>, which is then read from <see cref="IParser{T}.Value"/>.
	/// </summary>
	public interface IShapeDefinitionParser : IParser<ShapeDefinition>
	{
	}
}
