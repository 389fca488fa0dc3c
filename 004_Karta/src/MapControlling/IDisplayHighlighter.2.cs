using System;
using System.Drawing;

namespace Karta.MapControlling
{
    /// <summary>
    /// Draws highlight and selection overlays on the display.
    /// </summary>
    public interface IDisplayHighlighter : IDisposable
    {
        #region Functions

        void ClearPreviousHighlightRectangle();

        void ClearSelectionHandles();

        void ClearSelectionLines();

        void ClearSelectionRectangle();

        /// <summary>
        /// Takes a position and a size, whereas DrawSelectionRectangle takes two corners.
        /// </summary>
        void DrawHighlightRectangle(int x, int y, int width, int height);

        void DrawSelectionRectangle(int x1, int y1, int x2, int y2);

        void InvalidateAllHighlighting();

        void InvalidateSelectionHandles();

        /// <summary>
        /// Handles are drawn square, centred on x and y, with side length size.
        /// </summary>
        void RegisterSelectionHandle(int x, int y, int size);

        void RegisterSelectionLine(int x1, int y1, int x2, int y2);

        void UpdateSelectionHandles();
        
        /// <summary>
        /// Draws the handles using the given Graphics.
        /// </summary>
        void UpdateSelectionHandles(Graphics graphics);

        void UpdateSelectionLines();

        #endregion
    }
}
