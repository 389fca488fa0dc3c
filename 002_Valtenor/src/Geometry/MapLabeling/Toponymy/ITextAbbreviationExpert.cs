/*
 * Contract that builds an abbreviation table for a given text.
 */
using System.Diagnostics.CodeAnalysis;

namespace Valtenor.Geometry.MapLabeling.Toponymy
{
	public interface ITextAbbreviationExpert
	{
		TextAbbreviationTable ConstructTextAbbreviationTable( string text );
	}
}
