/*
 * Resize modes for shields; None shares Fixed's value, so the two compare equal.
 */
namespace Karta.MapElements
{
    public enum ShieldResizeMode
    {
        Default,
        Fixed,
        Free,
        Aspect,
        None = Fixed,
    }
}
