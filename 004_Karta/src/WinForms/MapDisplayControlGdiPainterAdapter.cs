/*
 * Binds GDI painters to the map control: it accepts only painters implementing IGdiPainter and
 * hands them the paint event's graphics together with the control's client width and height.
 */
using System.Windows.Forms;
using Karta.Painting;
using Karta.Painting.Gdi;

namespace Karta.WinForms
{
    public class MapDisplayControlGdiPainterAdapter : IMapDisplayControlPainterAdapter
    {
        public bool CanHandlePainter(IPainter painter)
        {
            return painter is IGdiPainter;
        }

        public void AssignPainterToControl(IPainter painter, MapDisplayControl control, PaintEventArgs paintEventArgs)
        {
            ((IGdiPainter) painter).SetGraphics(paintEventArgs.Graphics, control.ClientSize.Width, control.ClientSize.Height, false);
        }
    }
}
