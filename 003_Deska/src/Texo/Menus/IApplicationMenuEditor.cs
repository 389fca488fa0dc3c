/*
 * Receives the application menu controller so it can make the initial menu edits.
 */
namespace Deska.Texo.Menus
{
	public interface IApplicationMenuEditor
	{
		void PerformInitialMenuEditing(IApplicationMenuController menuController);
	}
}
