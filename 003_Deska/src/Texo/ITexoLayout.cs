/*
 * Arranges elements inside the parent panel given to ITexoFactoryOfFactories.GetTexoLayout, using
 * fixed patterns such as fill, two panels, vertical stacks, group boxes and splits. Methods that
 * build a container return it.
 */
namespace Deska.Texo
{
    public interface ITexoLayout
    {
        ITexoTabbedPanel AddTabbedPanel();

        void ButtonGroup(params IButton[] buttons);

        void Fill(ITexoGuiElement element);

        ITexoGroupBox GroupBox(string groupName, params ITexoGuiElement[] elements);

        /// <summary>
        /// Takes a text definition of the splits plus panel names; the returned ITexoSplitDesktop
        /// looks content panels up by name through its string indexer.
        /// </summary>
        ITexoSplitDesktop SplitDesktop(string splitsDefinition, params string[] panelNames);

        ITexoSplitPanel SplitPanel(Orientation splitOrientation);

        void TwoPanels(Orientation orientation, ITexoGuiElement first, ITexoGuiElement second);

        void VerticalPanels(params ITexoGuiElement[] elements);

        void VerticalPanels(IPanelTitle title, params ITexoGuiElement[] elements);

        void VerticalTableWithTwoRows(ITexoGuiElement element1, ITexoGuiElement element2);
    }
}
