/*
 * Draws a highlight box as a wide, translucent yellow stroke with a dotted black one-pixel outline
 * on top of it. SetPosition enlarges the sprite bounds by a padding on every side and stores that
 * padding. RenderSprite subtracts the padding again so both rectangles are drawn on the caller's
 * original box.
 */
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Karta.WinForms
{
    /// <summary>
    /// Highlight sprite for drawing the boxes and circles.
    /// </summary>
    public class BoxHighlightSprite : ResizableGdiSpriteBase
    {
        private Pen blackPen;
        private Pen whitePen;
        private int padding;

        public BoxHighlightSprite(Control control) : base(control)
        {
            blackPen = new Pen(Color.Black, 1.0f);
            blackPen.DashStyle = DashStyle.Dot;
            // Despite the field name, this pen is semi-transparent yellow (alpha 160). It is 9
            // pixels wide, so about half of the stroke extends outside the box edge.
            whitePen = new Pen(Color.FromArgb(160, 255, 255, 0), 9);
            whitePen.LineJoin = LineJoin.Round;
        }

        [SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow", MessageId = "padding*2")]
        public void SetPosition(int x, int y, int width, int height, int padding)
        {
            // The padding is kept so RenderSprite can recover the unpadded box from Location and
            // Size.
            this.padding = padding;
            Location = new Point(x - padding, y - padding);
            // For example, x=10, y=20, width=100, height=50 and padding=5 give Location (5,15) and
            // Size 110x60.
            Size = new Size(width + padding*2, height + padding*2);
        }

        protected override void RenderSprite(Graphics graphics)
        {
            graphics.SmoothingMode = SmoothingMode.HighQuality;
            // Adding and subtracting the padding restores the example box at (10,20) with size
            // 100x50. The yellow stroke is drawn first so the dotted line stays visible on top of
            // it.
            graphics.DrawRectangle(whitePen,
                                   Location.X + padding, Location.Y + padding,
                                   Size.Width - padding*2, Size.Height - padding*2);
            graphics.DrawRectangle(blackPen,
                                   Location.X + padding, Location.Y + padding,
                                   Size.Width - padding*2, Size.Height - padding*2);
        }

        /// <summary>
        /// Frees up unmanaged resources associated with this sprite. Cached GDI+ images
        /// are disposed.
        /// </summary>
        protected override void DisposeOfManagedResources()
        {
            // dispose of GDI+ resources
            if (blackPen != null)
            {
                // Both pens are created in the constructor and owned by this sprite, so they are
                // released here.
                blackPen.Dispose();
            }
            if (whitePen != null)
            {
                whitePen.Dispose();
            }
        }
    }
}
