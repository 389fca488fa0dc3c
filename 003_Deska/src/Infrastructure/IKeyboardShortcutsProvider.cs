namespace Deska.Infrastructure
{
	/// <summary>
	/// Registers a part's keyboard shortcuts with the keyboard handler.
	/// </summary>
	public interface IKeyboardShortcutsProvider
	{
		void RegisterShortcuts(IKeyboardHandler keyboardHandler);
	}
}
