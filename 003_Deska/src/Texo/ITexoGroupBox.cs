/*
 * Panel with a settable title, returned by ITexoLayout.GroupBox and ITexoFactory.CreateGroupBox.
 */
namespace Deska.Texo
{
	public interface ITexoGroupBox : ITexoPanel
	{
		string Title { get; set; }
	}
}
