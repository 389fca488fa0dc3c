/*
 * Bit flags that combine with OR, e.g. Tiled | Selection = 9.
 */
namespace Karta
{
    [System.Flags]
    public enum MapRenderingOptions
    {
        None = 0,
        Tiled = 1 << 0,
        Interactive = 1 << 1,
        HighSpeed = 1 << 2,
        Selection = 1 << 3,
    }
}
