/*
 * Holds the dragged map point in a property that sets and gets it without checks.
 */
namespace Karta.MapControlling
{
    public class PanningData
    {
        private Valtenor.Geometry.IPointD2 draggedMapPoint;

        public Valtenor.Geometry.IPointD2 DraggedMapPoint
        {
            get { return draggedMapPoint; }
            set { draggedMapPoint = value; }
        }
    }
}
