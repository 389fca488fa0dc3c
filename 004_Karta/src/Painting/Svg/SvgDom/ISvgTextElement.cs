/*
 * A deep-cloneable SVG text element whose X, Y, DX, DY and Rotate lists hold per-glyph positions,
 * offsets and rotations, as SVG text attributes do.
 */
using System.Collections.Generic;

namespace Karta.Painting.Svg.SvgDom
{
    public interface ISvgTextElement : ISvgStylable, ISvgElement, ISvgTransformable,
        ISvgLocatable, Valtenor.Common.IDeepCloneable
    {
        string Text
        {
            get;
        }

        IList<SvgLength> X
        {
            get;
        }

        IList<SvgLength> Y
        {
            get;
        }

        IList<SvgLength> DX
        {
            get;
        }

        IList<SvgLength> DY
        {
            get;
        }

        IList<float> Rotate
        {
            get;
        }

        /// <summary>
        /// AddGlyph takes one character with its own X and Y position.
        /// </summary>
        void AddGlyph(char glyph, double glyphX, double glyphY);
    }
}
