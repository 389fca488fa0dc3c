/*
 * Wraps a SplitContainer that fills its parent and has a 5-pixel splitter. The constructor names
 * the two panels after the container and registers a ContainerControlBuilder for each, in order,
 * as ChildBuilders 0 and 1. FirstPanel, SecondPanel and Dump all rely on that order, so nothing
 * may be inserted ahead of these two builders.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows.Forms;

namespace Deska.FluentWindows
{
    public class SplitContainerBuilder : ContainerControlBuilder
    {
        public SplitContainerBuilder(SplitContainer splitContainerControl)
            : base(splitContainerControl)
        {
            Dock(DockStyle.Fill);
            SplitContainerControl.SplitterWidth = 5;

            // Names are built from the container's Name at construction time and are not updated
            // if it changes later. Example: a container named "main" gives panels "main.1" and
            // "main.2".
            SplitContainerControl.Panel1.Name = splitContainerControl.Name + ".1";
            SplitContainerControl.Panel2.Name = splitContainerControl.Name + ".2";

            var firstPanelBuilder = new ContainerControlBuilder(SplitContainerControl.Panel1, this);
            // This must be the first child added, because FirstPanel reads index 0.
            ChildBuilders.Add(firstPanelBuilder);

            var secondPanelBuilder = new ContainerControlBuilder(SplitContainerControl.Panel2, this);
            ChildBuilders.Add(secondPanelBuilder);
        }

        public ContainerControlBuilder FirstPanel
        {
            get { return (ContainerControlBuilder) ChildBuilders[0]; }
        }

        public Orientation Orientation
        {
            get { return SplitContainerControl.Orientation; }
        }

        /// <summary>
        /// SplitContainer enforces its own panel minimum sizes and can reject values outside the
        /// allowed range.
        /// </summary>
        public int SplitterDistance
        {
            get { return SplitContainerControl.SplitterDistance; }
            set { SplitContainerControl.SplitterDistance = value; }
        }

        public SplitContainer SplitContainerControl
        {
            get { return (SplitContainer) Control; }
        }

        /// <summary>
        /// The value is the splitter position in pixels from the left or top edge, depending on
        /// Orientation.
        /// </summary>
        public SplitContainerBuilder SetSplitterDistance(int height)
        {
            SplitContainerControl.SplitterDistance = height;
            return this;
        }

        public ContainerControlBuilder SecondPanel
        {
            get { return (ContainerControlBuilder) ChildBuilders[1]; }
        }

        [SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow", MessageId = "depth+1")]
        [SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow", MessageId = "depth+2")]
        public override void Dump(TextWriter writer, int depth)
        {
            writer.Write(new string('\t', depth));
            writer.WriteLine("{0} ({1})", Control.GetType().Name, Control.Name);

            writer.Write(new string('\t', depth + 1));
            writer.WriteLine("First panel");
            ChildBuilders[0].Dump(writer, depth + 2);

            writer.Write(new string('\t',depth + 1));
            writer.WriteLine("Second panel");
            ChildBuilders[1].Dump(writer, depth + 2);
        }

        /// <summary>
        /// The chosen panel keeps its size when the container is resized, and the other panel
        /// absorbs the change.
        /// </summary>
        public SplitContainerBuilder FixedPanel(FixedPanel value)
        {
            SplitContainerControl.FixedPanel = value;
            return this;
        }
    }
}
