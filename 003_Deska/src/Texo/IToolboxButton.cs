/*
 * Toolbox button with an enabled state, title and tooltip; clicks go to handlers registered
 * through WhenClicked.
 */
namespace Deska.Texo
{
    using System;

    public interface IToolboxButton : ITexoGuiElement
    {
        bool IsEnabled { get; set; }

        string Title { get; set; }

        string ToolTipText { get; set; }

        void WhenClicked(EventHandler handler);
    }
}
