/*
 * Applies a batch of optional printing bounds changes to an IPrintingBounds in a single Execute.
 * Callers set only the properties they want changed; each one left null is skipped, and IsDirty
 * reports whether any was set. Execute first edits the paper (orientation, margins, width, height,
 * type), calling ChangePaper after each edit. It then applies the bounds definition, definition
 * mode, map scale and map center, in that fixed order.
 */
using Valtenor.Cartography.Printing;
using Valtenor.Common.Commands;
using Valtenor.Common.Tasks;
using Valtenor.Geometry;
using Valtenor.MapProjections;

namespace Karta.Commands
{
    public class ChangePrintingBoundsCommand : ICommand
    {
        private readonly IPrintingBounds printingBounds;
        private readonly PaperSizesRegistry paperSizesRegistry;
        private PaperMargins paperMargins;
        private PaperOrientation? paperOrientation;
        private PrintingBoundsDefinitionMode? definitionMode;

        public ChangePrintingBoundsCommand(IPrintingBounds printingBounds, PaperSizesRegistry paperSizesRegistry)
        {
            this.printingBounds = printingBounds;
            this.paperSizesRegistry = paperSizesRegistry;
        }

        public string BoundsDefinition
        {
            get;
            set;
        }

        public PrintingBoundsDefinitionMode? DefinitionMode
        {
            get { return definitionMode; }
            set { definitionMode = value; }
        }

        public PaperMargins PaperMargins
        {
            get { return paperMargins; }
            set { paperMargins = value; }
        }

        public PaperOrientation? PaperOrientation
        {
            get { return paperOrientation; }
            set { paperOrientation = value; }
        }

        public IPointD2 MapCenter 
        { 
            get;
            set; 
        }

        public double? MapScale
        { 
            get; 
            set; 
        }

        public float? PaperHeight
        { 
            get; 
            set; 
        }

        public string PaperType 
        { 
            get; 
            set; 
        }

        public float? PaperWidth 
        { 
            get; 
            set; 
        }

        /// <summary>
        /// True as soon as any one of the nine settable values is non-null. A command with nothing
        /// set is not dirty, and its Execute changes nothing.
        /// </summary>
        public bool IsDirty
        {
            get { return !(paperMargins == null && paperOrientation == null && definitionMode == null && MapCenter == null &&
                         MapScale == null && PaperWidth == null && PaperHeight == null && PaperType == null && BoundsDefinition == null); }
        }

        public void Execute(ITaskExecutionContext context)
        {
            // The local paper collects every paper edit below, so later steps build on earlier
            // ones. ChangePaper is called after each step rather than once at the end.
            Paper paper = printingBounds.Paper;
            if (paperOrientation != null)
            {
                paper.Orientation = (PaperOrientation)paperOrientation;
                printingBounds.ChangePaper(paper);
            }

            if (paperMargins != null)
            {
                paper.Margins = paperMargins;
                printingBounds.ChangePaper(paper);
            }

            // Width and height are each set on their own and keep the other dimension from the
            // current size. Example: setting only PaperWidth to 200 when the size is 210 by 297
            // gives a custom size of 200 by 297.
            if (PaperWidth != null)
            {
                paper.Size = PaperSize.CustomSize((float)PaperWidth, paper.Size.PaperHeight);
                printingBounds.ChangePaper(paper);
            }

            if (PaperHeight != null)
            {
                paper.Size = PaperSize.CustomSize(paper.Size.PaperWidth, (float)PaperHeight);
                printingBounds.ChangePaper(paper);
            }

            if (PaperType != null)
            {
                // The literal "custom" keeps the current dimensions but makes them a custom size;
                // any other name is looked up in the paper sizes registry. Because this step runs
                // after width and height, a named type replaces them, while "custom" keeps them.
                if (PaperType == "custom")
                {
                    paper.Size = PaperSize.CustomSize(paper.Size.PaperWidth, paper.Size.PaperHeight);
                }
                else
                {
                    paper.Size = paperSizesRegistry.GetType(PaperType);
                }
                printingBounds.ChangePaper(paper);
            }

            // The bounds-related changes run only after all paper changes, in this fixed order.
            if (BoundsDefinition != null)
            {
                printingBounds.SetBoundsDefinition(BoundsDefinition);
            }

            if (definitionMode != null)
            {
                printingBounds.ChangeDefinitionMode((PrintingBoundsDefinitionMode)definitionMode);
            }

            if (MapScale != null)
            {
                printingBounds.ChangeMapScale((double)MapScale);
            }

            if (MapCenter != null)
            {
                printingBounds.MoveMapCenter(MapCenter);
            }
        }
    }
}
