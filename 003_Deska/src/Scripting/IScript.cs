using System.Collections.Generic;

namespace Deska.Scripting
{
	/// <summary>
	/// A script: a sequence of command lines.
	/// </summary>
	public interface IScript
	{
		IEnumerable<string> EnumerateLines();
	}
}
