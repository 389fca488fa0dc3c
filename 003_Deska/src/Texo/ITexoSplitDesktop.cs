/*
 * Registry of content panels keyed by name and split panels keyed by location string. The Add
 * methods fill it, and the indexer and GetSplitPanel read it back.
 */
namespace Deska.Texo
{
    public interface ITexoSplitDesktop
    {
        void AddContentPanel(string panelName, ITexoPanel panel);

        void AddSplitPanel(string panelLocation, ITexoSplitPanel panel);

        ITexoPanel this[string contentPanelName] { get; }

        ITexoSplitPanel GetSplitPanel(string panelLocation);
    }
}
