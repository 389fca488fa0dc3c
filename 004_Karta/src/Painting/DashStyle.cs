/*
 * Line dash styles, from None through named patterns to Solid and Custom.
 */
namespace Karta.Painting
{
    public enum DashStyle
    {
        None,
        Dash,
        DashLong,
        DashDot,
        DashDotDot,
        Dot,
        Dash8To2,
        Dash10To2,
        Solid,
        Custom,
    }
}
