/*
 * Contract that tests whether text can be split and splits it into a list of words.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Valtenor.Geometry.MapLabeling.Toponymy
{
	public interface ITextSplitter
	{
		bool IsTextSplittable( string text );
		IList<string> SplitTextIntoWords( string text );
	}
}
