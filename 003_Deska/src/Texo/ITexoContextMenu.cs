/*
 * Disposable context menu attached to a control passed as a plain object; its opening callback
 * gets CancelEventArgs, whose Cancel property it can set.
 */
namespace Deska.Texo
{
    using System;
    using System.ComponentModel;

    public interface ITexoContextMenu : IDisposable
    {
        void AssignToControl(object control);

        void WhenOpeningDo(Action<CancelEventArgs> openingAction);
    }
}
