/*
 * Panel pairing a label panel with a content panel whose visibility can be switched.
 */
namespace Deska.Texo
{
	public interface IHidablePanel : ITexoGuiElement, System.IDisposable
	{
		ILabel HideLabel { get; }

		ITexoPanel ContentPanel { get; }

		ITexoPanel LabelPanel { get; }

		bool IsContentPanelVisible { get; set; }
	}
}
