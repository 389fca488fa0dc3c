namespace Deska.Texo
{
    using System;
    using Deska.EventHandling;

    /// <summary>
    /// Container that hosts dockable views, each in its own content panel tagged with the view.
    /// </summary>
    public interface IDockablePanel
    {
        int X { get; }

        int Y { get; }

        int Width { get; }

        int Height { get; }

        void ActivateView(object view);

        void CloseView(object view);

        void Move(int x, int y, int width, int height);

        /// <summary>
        /// Creates the content panel of the view given as tag, with a title and, optionally, a way
        /// for the user to close it.
        /// </summary>
        ITexoPanel PrepareContentPanel(object tag, string panelTitle, bool canBeClosed);

        void SetContentPanelIcon(string iconResourceId);

        void SetContentPanelTitle(object tag, string panelTitle);

        /// <summary>
        /// The action runs when the user closes the panel.
        /// </summary>
        void WhenClosed(Action closedAction);

        void WhenKeyDown(EventHandler<KeyPressedEventArgs> handler);
    }
}
