/*
 * A view with a context menu element; handlers of TouchScreenContextMenuOpening get
 * CancelEventArgs, so they can stop the menu from opening.
 */
using System;
using System.ComponentModel;
using Deska.Mvp;
using Deska.Texo;

namespace Karta.MapControlling
{
    public interface IMapContextMenu : IView, IDisposable, ITouchScreen
    {
        event EventHandler<CancelEventArgs> TouchScreenContextMenuOpening;

        ITexoContextMenu ContextMenuElement { get; }
    }
}
