/*
 * Outcome codes for color parsing, where Full is an alias that shares ColorOk's value of 0.
 */
namespace Karta.RenderingRules {
    public enum ParsedColorResultMode {
        ColorOk,
        MissingHash,
        InvalidColor,
        Full = ColorOk,
    }
}
