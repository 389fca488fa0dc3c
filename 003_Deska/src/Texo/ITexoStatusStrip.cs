/*
 * Disposable status strip that creates labels by id, left-aligned or not, and returns them.
 */
namespace Deska.Texo
{
    public interface ITexoStatusStrip : ITexoGuiElement, System.IDisposable
    {
        ITexoStatusStripLabel AddLabel(string labelId, bool leftAlign);
    }
}
