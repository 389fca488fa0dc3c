namespace Karta.WinForms
{
    /// <summary>
    /// A selection handle drawn on the map display.
    /// </summary>
    public interface ISelectionHandle
    {
        /// <summary>
        /// Places the handle so that its centre is at x, y in view coordinates.
        /// </summary>
        void SetPosition(int x, int y);
    }
}
