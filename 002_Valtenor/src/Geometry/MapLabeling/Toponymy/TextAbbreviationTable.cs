using System.Collections.Generic;

namespace Valtenor.Geometry.MapLabeling.Toponymy
{
	/// <summary>
	/// Holds a label's text and applies queued abbreviations one at a time, so callers can shorten
	/// the label step by step until it fits.
	/// </summary>
	public class TextAbbreviationTable 
	{
		private List<ITextAbbreviationCommand> commands = new List<ITextAbbreviationCommand>();
		private int appliedAbbreviationIndex = 0;
		private string currentText;
		private string originalText;

		public TextAbbreviationTable(string originalText)
		{
			this.originalText = originalText;
			this.currentText = originalText;
		}

		/// <summary>
		/// Gets the abbreviation commands count.
		/// </summary>
		public int AbbreviationCommandsCount
		{
			get { return commands.Count; }
		}

		/// <summary> 
		/// Gets the current text. 
		/// </summary>
		public string CurrentText
		{
			get { return currentText; }
		}

		/// <summary>
		/// Gets the original text.
		/// </summary>
		public string OriginalText
		{
			get { return originalText; }
		}

		/// <summary>
		/// Applies the next abbreviation to the current text.
		/// </summary>
		public bool ApplyNextAbbreviation()
		{
			// Once all commands are used, this returns false and the text stays unchanged; there
			// is no reset.
			if (appliedAbbreviationIndex == commands.Count)
			{
				return false;
			}

			ITextAbbreviationCommand abbreviationCommand = commands[appliedAbbreviationIndex++];
			// Each command works on the text already shortened by earlier ones, so the effects add
			// up in queue order.
			this.currentText = abbreviationCommand.Abbreviate(currentText);

			return true;
		}
		
		/// <summary>
		/// Adds the command.
		/// </summary>
		public void AddCommand(ITextAbbreviationCommand command)
		{
			commands.Add(command);
		}
	}
}
