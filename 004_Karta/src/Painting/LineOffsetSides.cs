/*
 * Which side of a line an offset applies to: left, right or both.
 */
using System.Diagnostics.CodeAnalysis;

namespace Karta.Painting
{
    [SuppressMessage("Microsoft.Naming", "CA1717:OnlyFlagsEnumsShouldHavePluralNames")]
    public enum LineOffsetSides
    {
        Left,

        Right,

        Both,
    }
}
