/*
 * A ThreadUnsafe text service that lays out text at a position within a maximum width using
 * alignments, either printing it through an ITextPrinter or measuring its bounds from the same
 * arguments.
 */
using Valtenor.Common.GoodPolicies;
using Valtenor.Geometry;

namespace Karta.Painting
{
    [ThreadUnsafe]
    public interface ITextFormatter : ITextService
    {
        void FormatText(string text, float x, float y,
            float maxWidth, Alignment horizontalAlignment,
            Alignment verticalAlignment, ITextPrinter printer);

        Bounds2 MeasureText(string text, float x, float y,
            float maxWidth, Alignment horizontalAlignment,
            Alignment verticalAlignment);
    }
}
