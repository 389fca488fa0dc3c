/*
 * Moves the printing bounds by a delta in view coordinates. It starts from the element's view
 * bounds captured at construction and passes the shifted edges to
 * ChangePrintingBoundsUsingViewBounds.
 */
using Valtenor.Common.Commands;
using Valtenor.Common.Tasks;
using Valtenor.Geometry;
using Valtenor.MapProjections;

namespace Karta.Commands
{
    public class MovePrintingBoundsCommand : ICommand
    {
        private readonly IPrintingBounds printingBounds;
        private readonly Bounds2 elementViewBounds;
        private readonly IPointF2 delta;

        public MovePrintingBoundsCommand(IPrintingBounds printingBounds, Bounds2 elementViewBounds, IPointF2 delta)
        {
            this.printingBounds = printingBounds;
            this.elementViewBounds = elementViewBounds;
            this.delta = delta;
        }

        public void Execute(ITaskExecutionContext context)
        {
            float? minX = null;
            float? minY = null;
            float? maxX = null;
            float? maxY = null;

            // An axis with a zero delta leaves both of its edges null, so only the moved axis is
            // passed on. Example: X bounds 10 to 50 with delta X 5 and delta Y 0 give minX 15,
            // maxX 55 and null Y edges.
            if (delta.X.IsNotZero())
            {
                minX = (float)(elementViewBounds.MinX + delta.X);
                maxX = (float)(elementViewBounds.MaxX + delta.X);
            }

            if (delta.Y.IsNotZero())
            {
                minY = (float)(elementViewBounds.MinY + delta.Y);
                maxY = (float)(elementViewBounds.MaxY + delta.Y);
            }

            printingBounds.ChangePrintingBoundsUsingViewBounds(minX, minY, maxX, maxY);
        }
    }
}
