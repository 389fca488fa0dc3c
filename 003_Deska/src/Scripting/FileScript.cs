/*
 * An IScript backed by a file: it keeps the path and file system, and reads the file's lines
 * through IFileSystem each time EnumerateLines is called.
 */
using System.Collections.Generic;
using Valtenor.Common.FileSystem;

namespace Deska.Scripting
{
	public class FileScript : IScript
	{
		private readonly string fileName;

		private readonly IFileSystem fileSystem;

		public FileScript(string fileName, IFileSystem fileSystem)
		{
			this.fileName = fileName;
			this.fileSystem = fileSystem;
		}

		public string ScriptFileName
		{
			get { return fileName; }
		}

		public IEnumerable<string> EnumerateLines()
		{
			return fileSystem.ReadFileAsStringLines(fileName);
		}
	}
}
