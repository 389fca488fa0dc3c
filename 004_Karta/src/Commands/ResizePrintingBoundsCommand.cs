/*
 * Sets printing bounds edges in view coordinates. The four optional edges are stored at
 * construction and passed unchanged to ChangePrintingBoundsUsingViewBounds when the command runs,
 * so an edge given as null is left to that method.
 */
using Valtenor.Common.Commands;
using Valtenor.Common.Tasks;
using Valtenor.MapProjections;

namespace Karta.Commands
{
    public class ResizePrintingBoundsCommand : ICommand
    {
        private readonly IPrintingBounds printingBounds;
        private readonly float? minX;
        private readonly float? minY;
        private readonly float? maxX;
        private readonly float? maxY;

        public ResizePrintingBoundsCommand(IPrintingBounds printingBounds, float? minX, float? minY, float? maxX, float? maxY)
        {
            this.printingBounds = printingBounds;
            this.minX = minX;
            this.minY = minY;
            this.maxX = maxX;
            this.maxY = maxY;
        }

        public void Execute(ITaskExecutionContext context)
        {
            printingBounds.ChangePrintingBoundsUsingViewBounds(minX, minY, maxX, maxY);
        }
    }
}
