using System;
using Deska.Texo;

namespace Deska.Mvp
{
    /// <summary>
    /// The main window's desktop: menu, noticeboard, status strip and the panels holding the views.
    /// </summary>
    public interface IDesktop : IDisposable
    {
        ITexoForm MainForm { get; }

        ITexoMenuStrip ApplicationMenu { get; }

        ITexoPanel NoticeboardPanel { get; }

        ITexoStatusStrip StatusStrip { get; }

        void BuildDesktop();

        void PerformLayout();

        void RememberLayout();

        void SetMainForm(ITexoForm form);
    }
}
