/*
 * Disposable menu strip element that can be enabled or disabled as a whole.
 */
namespace Deska.Texo
{
	public interface ITexoMenuStrip : ITexoGuiElement, System.IDisposable
	{
		bool IsEnabled { get; set; }
	}
}
