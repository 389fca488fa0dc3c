using System;
using System.Drawing;
using System.Globalization;

namespace Karta.RenderingRules
{
    /// <summary>
    /// The result of parsing a color text: <c>#rgb</c>, <c>#rrggbb</c> or <c>#aarrggbb</c> in
    /// hexadecimal, or a known color name such as <c>white</c>. Hexadecimal digits without the
    /// leading '#' are parsed too, but reported as <see cref="ParsedColorResultMode.MissingHash"/>.
    /// </summary>
    public class ParsedColor
    {
        private readonly ParsedColorResultMode resultMode;
        private readonly int argb;

        private ParsedColor(ParsedColorResultMode resultMode, int argb)
        {
            this.resultMode = resultMode;
            this.argb = argb;
        }

        /// <summary>
        /// How the text was understood; <see cref="ParsedColorResultMode.ColorOk"/> when it is a
        /// complete, valid color.
        /// </summary>
        public ParsedColorResultMode ResultMode
        {
            get { return resultMode; }
        }

        /// <summary>
        /// The color as ARGB (alpha in the highest byte); 0 for an invalid color.
        /// </summary>
        public int Argb
        {
            get { return argb; }
        }

        public static ParsedColor Parse(string value)
        {
            if (value == null)
            {
                return new ParsedColor(ParsedColorResultMode.InvalidColor, 0);
            }

            string text = value.Trim();
            int parsedArgb;

            if (text.StartsWith("#", StringComparison.Ordinal))
            {
                if (TryParseHex(text.Substring(1), out parsedArgb))
                {
                    return new ParsedColor(ParsedColorResultMode.ColorOk, parsedArgb);
                }
                return new ParsedColor(ParsedColorResultMode.InvalidColor, 0);
            }

            if (TryParseHex(text, out parsedArgb))
            {
                return new ParsedColor(ParsedColorResultMode.MissingHash, parsedArgb);
            }

            if (text.Length > 0)
            {
                Color namedColor = Color.FromName(text);
                if (namedColor.IsKnownColor && !namedColor.IsSystemColor)
                {
                    return new ParsedColor(ParsedColorResultMode.ColorOk, namedColor.ToArgb());
                }
            }

            return new ParsedColor(ParsedColorResultMode.InvalidColor, 0);
        }

        private static bool TryParseHex(string hex, out int parsedArgb)
        {
            parsedArgb = 0;
            if (hex.Length != 3 && hex.Length != 6 && hex.Length != 8)
            {
                return false;
            }

            uint number;
            if (!uint.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out number))
            {
                return false;
            }

            switch (hex.Length)
            {
                case 3:
                    // #rgb: each digit is doubled, so #f80 is #ff8800.
                    uint r = (number >> 8) & 0xf, g = (number >> 4) & 0xf, b = number & 0xf;
                    parsedArgb = unchecked((int) (0xff000000 | (r * 0x11) << 16 | (g * 0x11) << 8 | (b * 0x11)));
                    break;
                case 6:
                    parsedArgb = unchecked((int) (0xff000000 | number));
                    break;
                default:
                    parsedArgb = unchecked((int) number);
                    break;
            }
            return true;
        }
    }
}
