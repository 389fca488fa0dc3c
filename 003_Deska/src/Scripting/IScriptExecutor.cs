using Valtenor.Common.Commands;

namespace Deska.Scripting
{
	/// <summary>
	/// Runs commands, given as command text or as command objects, and scripts.
	/// </summary>
	public interface IScriptExecutor
	{
		void ExecuteCommand(string commandText, CommandExecutionFlags flags);

		void ExecuteCommand(ICommand command);

		void ExecuteScript(IScript script);
	}
}
