/*
 * Holds one pixel as four byte channels and converts it to and from a packed 32-bit ARGB int and a
 * System.Drawing Color.
 */
namespace Valtenor.Imaging {
    using System.Drawing;
    using System.Diagnostics.CodeAnalysis;

    [ SuppressMessage( "Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes" ) ]
    public struct PixelData {
        private byte blue;
        private byte green;
        private byte red;
        private byte alpha;

        /// <summary>
        /// Alpha is the top byte and blue the lowest; each cast keeps the low eight bits, so
        /// 0x7F102030 gives alpha 0x7F, red 0x10, green 0x20 and blue 0x30.
        /// </summary>
        public PixelData( int value ) {
            alpha = ( byte )( value >> 24 );
            red = ( byte )( value >> 16 );
            green = ( byte )( value >> 8 );
            blue = ( byte )value;
        }

        /// <summary>
        /// The parameter order is alpha, blue, green, red, unlike Color.FromArgb.
        /// </summary>
        public PixelData( byte alpha, byte blue, byte green, byte red ) {
            this.alpha = alpha;
            this.blue = blue;
            this.green = green;
            this.red = red;
        }

        public byte Blue {
            get { return blue; }
            set { blue = value; }
        }

        public byte Green {
            get { return green; }
            set { green = value; }
        }

        public byte Red {
            get { return red; }
            set { red = value; }
        }

        public byte Alpha {
            get { return alpha; }
            set { alpha = value; }
        }

        public Color ToGdiColor() {
            return Color.FromArgb( alpha, red, green, blue );
        }

        /// <summary>
        /// Inverse of the int constructor; an alpha of 128 or more sets the sign bit and gives a
        /// negative result.
        /// </summary>
        [ SuppressMessage( "Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int" ) ]
        public int ToInt32() {
            return alpha << 24 | red << 16 | green << 8 | blue;
        }
    }
}
