/*
 * Keeps the starting and current mouse positions of a zoom selection. Both properties can be
 * reassigned freely and are not checked.
 */
namespace Karta.MapControlling
{
    public class ZoomSelectionData
    {
        MousePosition currentPoint;
        MousePosition startingPoint;

        public MousePosition CurrentPoint
        {
            get { return currentPoint; }
            set { currentPoint = value; }
        }

        public MousePosition StartingPoint
        {
            get { return startingPoint; }
            set { startingPoint = value; }
        }
    }
}
