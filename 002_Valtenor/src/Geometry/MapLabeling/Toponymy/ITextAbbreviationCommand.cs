/*
 * Contract that takes text and returns an abbreviated string.
 */
namespace Valtenor.Geometry.MapLabeling.Toponymy
{
	public interface ITextAbbreviationCommand
	{
		string Abbreviate( string text );
	}
}
