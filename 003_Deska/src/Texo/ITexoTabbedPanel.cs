/*
 * Panel that is both dockable and an ordinary panel, holding tabs that can be activated by title
 * or removed by index. Closing is reported through TabClosed and activation through a registered
 * callback.
 */
namespace Deska.Texo
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using Valtenor.Common.Events;

    public interface ITexoTabbedPanel : IDockablePanel, ITexoPanel
    {
        /// <summary>
        /// The event carries an IDockableView, while WhenTabActivated hands its action a plain
        /// object.
        /// </summary>
        event GenericEventHandler<Mvp.IDockableView> TabClosed;

        bool ShowTabsWhenOnlyOne { get; set; }

        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "TabBy")]
        void ActivateTabByTitle(string tabTitle);

        void RemoveTab(int tabIndex);

        void WhenTabActivated(Action<object> action);
    }
}
