/*
 * Receives text between BeginPrinting, which takes a painting mode, and EndPrinting, as whole
 * strings or single characters with boxes.
 */
namespace Karta.Painting
{
    public interface ITextPrinter
    {
        void BeginPrinting(TextPaintingMode textPaintingMode);

        void PrintText(string text, float x, float y, float width, float height);

        void PrintChar(char chr, float x, float y, float width, float height);

        void EndPrinting();
    }
}
