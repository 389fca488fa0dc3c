using System.Collections.Generic;
using System.Windows.Forms;

namespace Deska.Infrastructure
{
	/// <summary>
	/// Maps keys and characters, per scope, to commands and runs them.
	/// </summary>
	public interface IKeyboardHandler
	{
		IList<KeyboardShortcut> Shortcuts { get; }

		/// <summary>
		/// Returns the shortcut bound to the command, or null.
		/// </summary>
		KeyboardShortcut FindShortcut(string command);

		/// <summary>
		/// Runs the command bound to the character in the scope; returns whether one was found.
		/// </summary>
		bool HandleKey(char keyChar, string scope);

		bool HandleKey(Keys key, string scope);

		void RegisterShortcut(KeyboardShortcut shortcut);
	}
}
