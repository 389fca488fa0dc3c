namespace Deska.Mvp
{
    /// <summary>
    /// A view whose window position and size can be read and set, so it can be stored in and
    /// restored from user settings.
    /// </summary>
    public interface IMovableView
    {
        int ViewX { get; }

        int ViewY { get; }

        int ViewWidth { get; }

        int ViewHeight { get; }

        /// <summary>
        /// Moves and resizes the view's window; before the view is built the values may be held
        /// until it is.
        /// </summary>
        void MoveView(int x, int y, int width, int height);
    }
}
