/*
 * Disposable container element with read-only position and size and optional auto-sizing. It
 * offers methods to add child elements, remove all of them and take focus.
 */
namespace Deska.Texo
{
    public interface ITexoPanel : ITexoGuiElement, System.IDisposable
    {
        int X { get; }

        int Y { get; }

        int Height { get; }

        int Width { get; }

        bool AutoSize { get; set; }

        void AddElement(ITexoGuiElement element);

        void Focus();

        void RemoveAllElements();
    }
}
