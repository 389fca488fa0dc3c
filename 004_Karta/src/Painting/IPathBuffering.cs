/*
 * Path buffering: StartPathBuffering returns a string id that DrawBufferedPath takes.
 */
namespace Karta.Painting
{
    public interface IPathBuffering
    {
        void DrawBufferedPath(string pathId);

        void EndPathBuffering();

        string StartPathBuffering();
    }
}
