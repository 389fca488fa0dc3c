using System;

namespace Deska.Scripting
{
	/// <summary>
	/// How a command is run.
	/// </summary>
	[Flags]
	public enum CommandExecutionFlags
	{
		None = 0,

		/// <summary>
		/// The command's execution is not recorded.
		/// </summary>
		Silent = 1,
	}
}
