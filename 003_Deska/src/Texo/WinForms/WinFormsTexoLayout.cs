/*
 * Arranges Texo elements inside one parent panel by setting WinForms Dock styles and adding
 * controls in an order that makes docking produce the wanted layout. It relies on WinForms docking
 * the last added control first. Elements must be WinForms wrappers, because the methods cast them
 * to IWinFormsTexoGuiElement or to concrete WinForms types to reach the native controls. GroupBox
 * and VerticalPanels stack elements vertically and let the first fluid one fill. TwoPanels places
 * two elements beside or above each other. SplitDesktop parses a prefix split definition
 * recursively into nested split panels and named content panels.
 */
#region Using Directives

using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

using Deska.Theming;

#endregion

namespace Deska.Texo.WinForms
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Windows.Forms.Layout;

    using Control = System.Windows.Forms.Control;

    #endregion

    /// <summary>
    /// Controls created here are put into the parent panel's control tree, and the layout keeps no
    /// field that refers to them.
    /// </summary>
    [SuppressMessage(
        "Microsoft.Design",
        "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
    public class WinFormsTexoLayout : ITexoLayout
    {
        private readonly ITexoPanel parentPanel;

        private ITexoFactory factory;

        private readonly IThemeProvider themeProvider;

        public WinFormsTexoLayout(ITexoPanel parentPanel, ITexoFactory factory, IThemeProvider themeProvider)
        {
            this.parentPanel = parentPanel;
            this.factory = factory;
            this.themeProvider = themeProvider;
        }

        /// <summary>
        /// Wraps the raw control in a new WinFormsPanel so that every method can work through
        /// ITexoPanel.
        /// </summary>
        public WinFormsTexoLayout(Control control, ITexoFactory factory, IThemeProvider themeProvider)
        {
            this.parentPanel = new WinFormsPanel(control);
            this.factory = factory;
            this.themeProvider = themeProvider;
        }

        public ITexoFactory Factory
        {
            get { return factory; }
        }

        public ITexoTabbedPanel AddTabbedPanel()
        {
            var tabbedPanel = new WinFormsTabbedPanel(factory, themeProvider);
            this.parentPanel.AddElement(tabbedPanel);
            return tabbedPanel;
        }

        /// <summary>
        /// A right-to-left flow places the first button at the right edge and each later one to its
        /// left. The buttons must be WinFormsButton and the parent a WinFormsPanel. The flow panel
        /// goes straight onto the native control, bypassing AddElement.
        /// </summary>
        public void ButtonGroup(params IButton[] buttons)
        {
            var flowPanel = new FlowLayoutPanel();
            flowPanel.Dock = DockStyle.Fill;
            flowPanel.FlowDirection = FlowDirection.RightToLeft;
            foreach (IButton button in buttons)
            {
                flowPanel.Controls.Add(((WinFormsButton)button).Control);
            }

            ((WinFormsPanel)parentPanel).Control.Controls.Add(flowPanel);
        }

        /// <summary>
        /// Dock is set before the element is added, so the parent lays it out as Fill from the
        /// start.
        /// </summary>
        public void Fill(ITexoGuiElement element)
        {
            ((IWinFormsTexoGuiElement)element).Control.Dock = DockStyle.Fill;
            this.parentPanel.AddElement(element);
        }

        /// <summary>
        /// Fills a new group box with the elements stacked vertically. Elements before the first
        /// fluid one dock Top, that fluid one docks Fill, and every element after it docks Bottom.
        /// </summary>
        public ITexoGroupBox GroupBox(string groupName, params ITexoGuiElement[] elements)
        {
            var groupBox = (WinFormsGroupBox)this.factory.CreateGroupBox();
            groupBox.Title = groupName;
            Control groupBoxControl = groupBox.Control;

            groupBoxControl.Dock = DockStyle.Fill;
            this.parentPanel.AddElement(groupBox);

            var remainingControls = new List<Control>();
            Control fillControl = null;

            // dockStyle only moves forward, from Top to Fill at the first fluid element and then
            // to Bottom for the rest; it never returns to Top.
            DockStyle dockStyle = DockStyle.Top;
            bool fluidNotYetEncountered = true;
            // Example: for A (fixed), B (fluid), C (fixed) and D (fluid), A docks Top, B docks
            // Fill, and C and D dock Bottom. D is not the first fluid element, so it takes the
            // else branch.
            foreach (ITexoGuiElement element in elements)
            {
                // set the auto size/fluid state as we are going through the parameters
                if (element.IsFluid && fluidNotYetEncountered)
                {
                    if (dockStyle == DockStyle.Top)
                    {
                        dockStyle = DockStyle.Fill;
                    }

                    fluidNotYetEncountered = false;
                }
                else
                {
                    if (dockStyle == DockStyle.Fill)
                    {
                        dockStyle = DockStyle.Bottom;
                    }
                }

                Control currentControl = ((IWinFormsTexoGuiElement)element).Control;
                currentControl.Dock = dockStyle;
                if (dockStyle == DockStyle.Fill)
                {
                    fillControl = currentControl;
                }
                else
                {
                    // insert reverse to ensure correct position
                    remainingControls.Insert(0, currentControl);
                }
            }

            // With no fluid element, fillControl stays null and every element docks Top.
            if (fillControl != null)
            {
                groupBoxControl.Controls.Add(fillControl);
            }

            // Adding the fill control first and the reversed list afterwards means the first Top
            // element is added last and docked first. For example, Top elements A and E are added
            // as E then A, so A ends up above E.
            foreach (Control control in remainingControls)
            {
                groupBoxControl.Controls.Add(control);
            }

            return groupBox;
        }

        /// <summary>
        /// The definition is in prefix form: 'h' or 'v' is a split followed by the definitions of
        /// its two halves, and '*' is a content panel that takes the next name. For example,
        /// "h*v**" with names a, b and c gives split "h" with a in its first half, and a split "hv"
        /// in its second half holding b and c. Symbols are case-insensitive.
        /// </summary>
        public ITexoSplitDesktop SplitDesktop(string splitsDefinition, params string[] panelNames)
        {
            var result = new WinFormsSplitDesktop();
            int index = 0;
            int namedPanelCounter = 0;

            ITexoPanel texoPanel = this.parentPanel;
            string subpanelLocation = string.Empty;
            SplitDesktopPrivate(
                splitsDefinition, ref index, panelNames, result, texoPanel, subpanelLocation, ref namedPanelCounter);

            return result;
        }

        public ITexoSplitPanel SplitPanel(Orientation splitOrientation)
        {
            ITexoSplitPanel splitPanel = this.factory.CreateSplitPanel(splitOrientation);
            this.parentPanel.AddElement(splitPanel);
            return splitPanel;
        }

        /// <summary>
        /// Horizontal: a fixed first element docks Left, and the second docks Fill if fluid or
        /// Right if not. A fluid first element docks Fill and the second docks Right whatever its
        /// flag. Vertical uses Top and Bottom in the same way. Any other orientation throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void TwoPanels(Orientation orientation, ITexoGuiElement first, ITexoGuiElement second)
        {
            DockStyle firstDockStyle, secondDockStyle;
            if (orientation == Orientation.Horizontal)
            {
                if (!first.IsFluid)
                {
                    firstDockStyle = DockStyle.Left;
                    secondDockStyle = second.IsFluid ? DockStyle.Fill : DockStyle.Right;
                }
                else
                {
                    firstDockStyle = DockStyle.Fill;
                    secondDockStyle = DockStyle.Right;
                }
            }
            else if (orientation == Orientation.Vertical)
            {
                if (!first.IsFluid)
                {
                    firstDockStyle = DockStyle.Top;
                    secondDockStyle = second.IsFluid ? DockStyle.Fill : DockStyle.Bottom;
                }
                else
                {
                    firstDockStyle = DockStyle.Fill;
                    secondDockStyle = DockStyle.Bottom;
                }
            }
            else
            {
                throw new ArgumentOutOfRangeException("orientation");
            }

            ((IWinFormsTexoGuiElement)first).Control.Dock = firstDockStyle;
            ((IWinFormsTexoGuiElement)second).Control.Dock = secondDockStyle;
            if (secondDockStyle == DockStyle.Fill)
            {
                // The Fill control is added first so it is laid out last and takes the remaining space.
                this.parentPanel.AddElement(second);
                this.parentPanel.AddElement(first);
            }
            else
            {
                // When first is the Fill element it is added first here, so it too is laid out
                // last and takes the remaining space.
                this.parentPanel.AddElement(first);
                this.parentPanel.AddElement(second);
            }
        }

        public void VerticalPanels(params ITexoGuiElement[] elements)
        {
            // A null title means no title row is added.
            VerticalPanels(null, elements);
        }

        /// <summary>
        /// Uses the same Top, Fill and Bottom rule as GroupBox, but inside a new panel that fills
        /// the parent, with an optional title above all the elements.
        /// </summary>
        public void VerticalPanels(IPanelTitle title, params ITexoGuiElement[] elements)
        {
            var panel = (WinFormsPanel)this.factory.CreatePanel();
            var panelControl = panel.Control;
            panelControl.Dock = DockStyle.Fill;
            this.parentPanel.AddElement(panel);

            var remainingControls = new List<Control>();
            Control fillControl = null;

            if (title != null)
            {
                var titleControl = ((IWinFormsTexoGuiElement)title).Control;
                titleControl.Dock = DockStyle.Top;
                // The title enters the list first, and later elements are inserted before it. It
                // is therefore added last, docked first, and ends up topmost.
                remainingControls.Add(titleControl);
            }

            DockStyle dockStyle = DockStyle.Top;
            bool fluidNotYetEncountered = true;
            foreach (ITexoGuiElement element in elements)
            {
                // set the auto size/fluid state as we are going through the parameters
                if (element.IsFluid && fluidNotYetEncountered)
                {
                    if (dockStyle == DockStyle.Top)
                    {
                        dockStyle = DockStyle.Fill;
                    }

                    fluidNotYetEncountered = false;
                }
                else
                {
                    if (dockStyle == DockStyle.Fill)
                    {
                        dockStyle = DockStyle.Bottom;
                    }
                }

                Control currentControl = ((IWinFormsTexoGuiElement)element).Control;
                currentControl.Dock = dockStyle;
                if (dockStyle == DockStyle.Fill)
                {
                    fillControl = currentControl;
                }
                else
                {
                    remainingControls.Insert(0, currentControl); // inset reverse to ensure correct position
                }
            }

            if (fillControl != null)
            {
                panelControl.Controls.Add(fillControl);
            }

            foreach (Control control in remainingControls)
            {
                panelControl.Controls.Add(control);
            }
        }

        /// <summary>
        /// Builds a one-column, two-row table added straight onto the parent's native control, so
        /// the parent must be a WinFormsPanel. element1 takes a percentage row and element2 takes a
        /// row sized to its content.
        /// </summary>
        public void VerticalTableWithTwoRows(ITexoGuiElement element1, ITexoGuiElement element2)
        {
            var table = new TableLayoutPanel();

            table.ColumnCount = 1;
            table.RowCount = 2;
            table.Dock = DockStyle.Fill;
            table.GrowStyle = TableLayoutPanelGrowStyle.AddRows;
            
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            ((WinFormsPanel)this.parentPanel).Control.Controls.Add(table);

            Control tableControl = ((IWinFormsTexoGuiElement)element1).Control;
            tableControl.Dock = DockStyle.Fill;
            table.Controls.Add(tableControl, 0, 0);
            table.RowStyles.Add(new RowStyle(SizeType.Percent, 30));

            tableControl = ((IWinFormsTexoGuiElement)element2).Control;
            tableControl.Dock = DockStyle.Fill;
            table.Controls.Add(tableControl, 0, 1);
            table.RowStyles.Add(new RowStyle(SizeType.AutoSize));
        }

        /// <summary>
        /// Each call reads one symbol, and for a split it also reads the symbols of both halves.
        /// index and namedPanelCounter are passed by ref, so they advance across the whole
        /// recursion. Running past the end of the definition, or having more '*' symbols than
        /// names, throws IndexOutOfRangeException. Symbols after a complete tree are never read.
        /// </summary>
        private void SplitDesktopPrivate(
            string splitsDefinition,
            ref int index,
            string[] panelNames,
            ITexoSplitDesktop splitDesktop,
            ITexoPanel currentSubpanel,
            string subpanelLocation,
            ref int namedPanelCounter)
        {
            // Wrapping the current subpanel in a layout lets SplitPanel add the new split panel
            // into it.
            ITexoLayout currentSubpanelLayout = new WinFormsTexoLayout(currentSubpanel, this.factory, this.themeProvider);
            char currentSymbol = char.ToLowerInvariant(splitsDefinition[index++]);
            if (currentSymbol == '*')
            {
                // named panel
                splitDesktop.AddContentPanel(panelNames[namedPanelCounter++], currentSubpanel);
                return;
            }
            else if (currentSymbol == 'h' || currentSymbol == 'v')
            {
                // split panel
                string currentLocation = subpanelLocation + currentSymbol;
                ITexoSplitPanel newSplitPanel =
                    currentSubpanelLayout.SplitPanel(currentSymbol == 'h' ? Orientation.Horizontal : Orientation.Vertical);
                splitDesktop.AddSplitPanel(currentLocation, newSplitPanel);

                // The first half must be parsed before the second, because it advances index past
                // its own symbols. The first half fills Panels[0] and the second fills Panels[1].
                this.SplitDesktopPrivate(
                    splitsDefinition, ref index, panelNames, splitDesktop, newSplitPanel.Panels[0], currentLocation,
                    ref namedPanelCounter);
                this.SplitDesktopPrivate(
                    splitsDefinition, ref index, panelNames, splitDesktop, newSplitPanel.Panels[1], currentLocation,
                    ref namedPanelCounter);
                return;
            }
            else
            {
                // Any symbol other than '*', 'h' or 'v' makes the definition invalid.
                throw new InvalidOperationException();
            }
        }
    }
}
