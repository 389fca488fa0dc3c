/*
 * Wraps a WinForms SplitContainer that fills its parent and exposes its two halves as Texo panels.
 * The splitter can be placed by a ratio of the client size or by a wanted size for the second
 * panel. Distances are measured on height for horizontal orientation and on width for vertical.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace Deska.Texo.WinForms
{
	[SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
	public class WinFormsSplitPanel : WinFormsTexoGuiElementBase, ITexoSplitPanel
	{
		private readonly SplitContainer splitContainer;
		private readonly ITexoPanel[] panels;

		public WinFormsSplitPanel(Orientation orientation)
		{
			// The parameter's Vertical value maps to the WinForms vertical orientation; any other
			// value gives horizontal.
			splitContainer = new SplitContainer {Orientation = orientation == Orientation.Vertical ? System.Windows.Forms.Orientation.Vertical : System.Windows.Forms.Orientation.Horizontal, Dock = DockStyle.Fill};
			panels = new ITexoPanel[2];
			panels[0] = new WinFormsPanel(splitContainer.Panel1);
			panels[1] = new WinFormsPanel(splitContainer.Panel2);
		}

		public override bool IsFluid
		{
			get { return true; }
			set { throw new System.NotSupportedException(); }
		}

		public ITexoPanel[] Panels
		{
			get { return panels; }
		}

		public override Control Control
		{
			get { return splitContainer; }
		}

		public void MakeSecondPanelFixed()
		{
			splitContainer.FixedPanel = FixedPanel.Panel2;
		}

		public void SetPanelsSizeRatio(double ratio)
		{
			if (splitContainer.Orientation == System.Windows.Forms.Orientation.Horizontal)
			{
				// The product is truncated: a ratio of 0.3 with a client height of 500 puts the
				// splitter at 150.
				splitContainer.SplitterDistance = (int) (splitContainer.ClientSize.Height*ratio);
			}
			else
			{
				splitContainer.SplitterDistance = (int) (splitContainer.ClientSize.Width*ratio);
			}
		}

		public void SetSecondPanelDimension(int dimension, int minSplitterDistance)
		{
			int totalWidth;
			if (splitContainer.Orientation == System.Windows.Forms.Orientation.Horizontal)
			{
				totalWidth = splitContainer.Height;
			} else {
				totalWidth = splitContainer.Width;
			}
			// For a width of 800, a dimension of 200 and a splitter width of 4, this gives 596; a
			// minSplitterDistance of 650 would raise it to 650.
			int distance = totalWidth - dimension - splitContainer.SplitterWidth;
			if (distance < minSplitterDistance)
			{
				distance = minSplitterDistance;
			} 
			try
			{
				splitContainer.SplitterDistance = distance;
			}
			catch (System.InvalidOperationException)
			{
				// ignore as this happens when resize is done way too fast 
			}
		}

		public void SetSecondPanelMinSize(int minSize)
		{
			splitContainer.Panel2MinSize = minSize;
		}
	}
}
