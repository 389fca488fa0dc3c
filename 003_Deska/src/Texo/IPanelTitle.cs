/*
 * Holds a settable title string, which ITexoLayout.VerticalPanels can take.
 */
namespace Deska.Texo
{
	public interface IPanelTitle
	{
		string Title { get; set; }
	}
}
