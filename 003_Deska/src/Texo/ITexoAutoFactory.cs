/*
 * Factory that builds menu controllers: an application menu controller over an ITexoMenuStrip and
 * a context menu controller over an ITexoContextMenu.
 */
namespace Deska.Texo
{
	using Deska.Texo.Menus;
	using Valtenor.Common.Misc;

	public interface ITexoAutoFactory : IFactory
    {
        IApplicationMenuController CreateApplicationMenuController(ITexoMenuStrip menu);

        IContextMenuController CreateContextMenuController(ITexoContextMenu menu);
    }
}
