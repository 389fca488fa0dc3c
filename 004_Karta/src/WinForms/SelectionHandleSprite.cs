using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Karta.MapControlling;
using log4net;

namespace Karta.WinForms
{
    /// <summary>
    /// Handle sprite for rendering the selection.
    /// </summary>
    public class SelectionHandleSprite : FixedSizeGdiSpriteBase, ISelectionHandle
    {
        private static readonly ILog log =
            LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private Pen blackPen;
        private SolidBrush yellowBrush;

        public SelectionHandleSprite(Control control) : base(control, new Size(12, 12))
        {
            blackPen = new Pen(Color.Black, 1.0f);
            yellowBrush = new SolidBrush(Color.FromArgb(200, Color.Yellow));
        }

        /// <summary>
        /// Sets the sprite position in the view coordinates, where the x and y represent the middle
        /// of the selection highlight sprite ellipse.
        /// </summary>
        public void SetPosition(int x, int y)
        {
            // Integer halving: for the 12×12 size the top-left corner is (x-6, y-6), so (x, y) is
            // the centre.
            Location = new Point(x - Size.Width / 2,
                                 y - Size.Height / 2);
            log.DebugFormat("SetPosition (x={0}, y={1})", Location.X, Location.Y);
        }

        protected override void RenderSprite(Graphics graphics)
        {
            log.Debug("RenderSprite");

            // Inset by one pixel on each side, giving a 10×10 square inside the 12×12 sprite.
            graphics.FillRectangle(yellowBrush, Location.X + 1, Location.Y + 1,
                                   Size.Width - 2, Size.Height - 2);
            // The outline uses the same rectangle as the fill, so the border is drawn on top of
            // the fill's edge.
            graphics.DrawRectangle(blackPen, Location.X + 1, Location.Y + 1,
                                   Size.Width - 2, Size.Height - 2);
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
                blackPen.Dispose();
            }
            if (yellowBrush != null)
            {
                yellowBrush.Dispose();
            }
        }
    }
}
