/*
 * Bit flags for mouse buttons; Left | Right combines to 5.
 */
using System;

namespace Karta.MapControlling
{
    [Flags]
    public enum MouseButtons
    {
        Left = 1,

        Middle = 2,

        Right = 4,
    }
}
