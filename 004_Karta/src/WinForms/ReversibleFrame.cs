using System.Drawing;
using System.Windows.Forms;

namespace Karta.WinForms
{
    /// <summary>
    /// Draws XOR frames in screen coordinates. Drawing the same frame a second time erases it, so
    /// the last frame drawn is remembered.
    /// </summary>
    public class ReversibleFrame
    {
        public void Clear()
        {
            DrawOverPreviousFrameIfExists(Rectangle.Empty);
        }

        public void Draw(Rectangle rectangle, Color color, FrameStyle style)
        {
            // The same frame is already on screen; drawing it again would XOR it away.
            if (isDrawn && rectangle == drawnRectangle)
                return;
            DrawOverPreviousFrameIfExists(rectangle);
            DrawFrame(rectangle, color, style);
            SaveFrameParameters(rectangle, color, style);
        }

        /// <summary>
        /// Forgets the drawn frame without erasing it. Use this once a repaint has already wiped
        /// it.
        /// </summary>
        public void Invalidate()
        {
            isDrawn = false;
        }

        private void DrawOverPreviousFrameIfExists(Rectangle newRectangle)
        {
            if (isDrawn)
            {
                // If the new frame matches the old one, it is not erased; Draw leaves such a frame
                // as it is.
                if (newRectangle != drawnRectangle)
                {
                    DrawFrame(drawnRectangle, this.color, this.style);
                }
                Invalidate();
            }
        }

        private static void DrawFrame(Rectangle rectangle, Color color, FrameStyle frameStyle)
        {
            ControlPaint.DrawReversibleFrame(rectangle, color, frameStyle);
        }

        private void SaveFrameParameters(Rectangle rectangle, Color color, FrameStyle frameStyle)
        {
            isDrawn = true;
            drawnRectangle = rectangle;
            this.color = color;
            this.style = frameStyle;
        }

        private Color color;
        private bool isDrawn;
        private Rectangle drawnRectangle;
        private FrameStyle style;
    }
}
