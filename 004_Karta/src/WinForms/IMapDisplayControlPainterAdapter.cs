/*
 * CanHandlePainter lets a caller pick the adapter that then attaches that painter to a map display
 * control during a paint event.
 */
using System.Windows.Forms;
using Karta.Painting;

namespace Karta.WinForms {
    public interface IMapDisplayControlPainterAdapter {
        bool CanHandlePainter(IPainter painter);

        void AssignPainterToControl(IPainter painter, MapDisplayControl control, PaintEventArgs paintEventArgs);
    }
}
