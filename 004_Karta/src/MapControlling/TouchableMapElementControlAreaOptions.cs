/*
 * Bit flags for when a control area activates; both together give 3.
 */
using System;

namespace Karta.MapControlling
{
    [Flags]
    public enum TouchableMapElementControlAreaOptions
    {
        ActivateOnHover = 1,

        ActivateOnSelection = 2
    }
}
