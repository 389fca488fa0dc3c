namespace Deska.Scripting
{
	/// <summary>
	/// Builds a script line by line and saves it.
	/// </summary>
	public interface IScriptWriter
	{
		void AppendLine(string lineFormat, params object[] args);

		void SaveToFile(string fileName);
	}
}
