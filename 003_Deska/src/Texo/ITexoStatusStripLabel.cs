/*
 * Disposable status strip label element whose text can be read and set.
 */
namespace Deska.Texo
{
    public interface ITexoStatusStripLabel : ITexoGuiElement, System.IDisposable
    {
        string Text { get; set; }
    }
}
