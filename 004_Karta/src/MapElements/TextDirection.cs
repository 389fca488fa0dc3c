/*
 * Text direction choice between Auto and Rtl; Auto is the zero default.
 */
namespace Karta.MapElements
{
    public enum TextDirection
    {
        Auto,
        Rtl,
    }
}
