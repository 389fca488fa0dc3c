/*
 * Accumulates script text line by line in memory and writes it out as UTF-8, creating the target
 * directory first.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Text;
using Valtenor.Common.FileSystem;

namespace Deska.Scripting
{
	[SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "ScriptWriter")]
	public class ScriptWriter : IScriptWriter
	{
		private readonly IFileSystem fileSystem;

		private StringBuilder text = new StringBuilder();

		public ScriptWriter(IFileSystem fileSystem)
		{
			this.fileSystem = fileSystem;
		}

		public void AppendLine(string lineFormat, params object[] args)
		{
			// Formatting uses the invariant culture, so numbers come out the same whatever the
			// machine's locale: "x={0}" with 1.5 gives "x=1.5", not "x=1,5".
			text.AppendFormat(CultureInfo.InvariantCulture, lineFormat, args);
			text.AppendLine();
		}

		public void SaveToFile(string fileName)
		{
			fileSystem.EnsureDirectoryExists(Path.GetDirectoryName(fileName));
			// The buffer is not cleared, so saving twice writes every line appended so far.
			fileSystem.WriteFile(fileName, text.ToString(), Encoding.UTF8);
		}

		public override string ToString()
		{
			return text.ToString();
		}
	}
}
