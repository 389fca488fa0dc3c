/*
 * A ThreadUnsafe text service giving typeface heights and text widths; ForEachChar calls the
 * action with each character and a float, and MeasureTextCharWidths returns an array of widths.
 */
using System;
using Valtenor.Common.GoodPolicies;

namespace Karta.Painting
{
    [ThreadUnsafe]
    public interface ITextMeasurer : ITextService
    {
        float TypefaceLineHeight
        {
            get;
        }

        float TypefaceHeight
        {
            get;
        }

        void ForEachChar(string text, Action<char, float> charAction);

        float[] MeasureTextCharWidths(string text);

        float MeasureTextWidth(string text);
    }
}
