/*
 * Read-only holder for an imported script: its short file name, full file name and text, all set
 * once in the constructor.
 */
namespace Karta.RenderingRules
{
	public class ImportedScriptData
	{
		public ImportedScriptData(string fileName, string fullFileName, string contents)
		{
			this.fileName = fileName;
			this.fullFileName = fullFileName;
			this.contents = contents;
		}

		public string FileName
		{
			get { return fileName; }
		}

		public string FullFileName
		{
			get { return fullFileName; }
		}

		public string Contents
		{
			get { return contents; }
		}

		private string fileName;
		private string fullFileName;
		private string contents;
	}
}
