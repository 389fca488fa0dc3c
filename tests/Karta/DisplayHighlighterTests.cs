using System.Drawing;
using System.Windows.Forms;
using Karta.WinForms;
using Xunit;

namespace Tests.Karta
{
    /// <summary>
    /// Selection handles and the selection rectangle drawn over a white control on the screen.
    /// </summary>
    public class DisplayHighlighterTests
    {
        private static Color ScreenPixel(Control control, int x, int y)
        {
            using (var pixel = new Bitmap(1, 1))
            {
                using (Graphics graphics = Graphics.FromImage(pixel))
                    graphics.CopyFromScreen(control.PointToScreen(new Point(x, y)), Point.Empty, new Size(1, 1));
                return pixel.GetPixel(0, 0);
            }
        }

        [Fact]
        public void HandlesAtTheEdgeAndARepeatedSelectionRectangleLeaveNoTraces()
        {
            using (var form = new Form { StartPosition = FormStartPosition.Manual, Location = new Point(100, 100), ClientSize = new Size(200, 150) })
            {
                var panel = new Panel { Dock = DockStyle.Fill, BackColor = Color.White };
                form.Controls.Add(panel);
                form.Show();
                Application.DoEvents();
                Color background = ScreenPixel(panel, 3, 40);
                var highlighter = new DisplayHighlighter(panel);

                // A handle centred two pixels from the left edge reaches past it.
                highlighter.RegisterSelectionHandle(2, 40, 12);
                highlighter.UpdateSelectionHandles();
                Assert.NotEqual(background.ToArgb(), ScreenPixel(panel, 3, 40).ToArgb());
                highlighter.ClearSelectionHandles();
                Assert.Equal(background.ToArgb(), ScreenPixel(panel, 3, 40).ToArgb());

                // A mouse move without movement draws the same rectangle again; it stays until cleared.
                highlighter.DrawSelectionRectangle(20, 20, 120, 100);
                highlighter.DrawSelectionRectangle(20, 20, 120, 100);
                Assert.NotEqual(background.ToArgb(), ScreenPixel(panel, 60, 20).ToArgb());
                highlighter.ClearSelectionRectangle();
                Assert.Equal(background.ToArgb(), ScreenPixel(panel, 60, 20).ToArgb());
            }
        }
    }
}
