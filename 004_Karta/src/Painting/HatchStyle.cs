/*
 * Hatch patterns for fills and lines: solid, horizontal, vertical, Nwse, Swne, cross and diagonal
 * cross.
 */
using System.Diagnostics.CodeAnalysis;

namespace Karta.Painting
{
    public enum HatchStyle
    {
        Solid,

        Horizontal,

        Vertical,

        /// <summary>
        /// Spelling rule CA1704 is suppressed for the Nwse and Swne names.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Nwse")]
        Nwse,

        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Swne")]
        Swne,

        Cross,

        DiagonalCross
    }
}
