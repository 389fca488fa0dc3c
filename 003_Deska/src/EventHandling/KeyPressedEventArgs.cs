/*
 * Event arguments for a key press carrying either a Keys value or a character, depending on which
 * constructor was used. The other member stays at its default, Keys.None or '\0'. Handlers set
 * Handled to mark the press as consumed.
 */
using System;
using System.Windows.Forms;

namespace Deska.EventHandling
{
	public class KeyPressedEventArgs: EventArgs
	{
		private readonly Keys key;
		private bool handled;
		private readonly char keyChar;

		public KeyPressedEventArgs(Keys key)
		{
			this.key = key;
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "char")]
		public KeyPressedEventArgs(char keyChar)
		{
			this.keyChar = keyChar;
		}

		public bool Handled
		{
			get { return handled; }
			set { handled = value; }
		}

		public Keys Key { get { return key; } }
		public char KeyChar { get { return keyChar; } }
	}
}
