/*
 * Holds a paper size, orientation and margins, and derives the printable area from them. The
 * printable width and height depend on orientation and subtract the margins, and the aspect ratio
 * divides one by the other. Parse and SerializeToString convert all three settings to and from one
 * Base64 string of binary fields, written and read in the same fixed order.
 */
namespace Valtenor.Cartography.Printing
{
    using Valtenor.Common;
    using Valtenor.Common.Parsing;
    using Valtenor.Common.Props;

    /// <summary>
    /// Stores the information about the format and the orientation of the paper.
    /// </summary>
    public class Paper : ISelfDescribingType
    {
        /// <summary>
        /// New papers start as A4 with freshly created margins; orientation keeps its enum default.
        /// </summary>
        private PaperSize size = PaperSize.A4;
        private PaperOrientation orientation;
        private PaperMargins margins = new PaperMargins();

        public PaperSize Size
        {
            get
            {
                return size;
            }
            set
            {
                size = value;
            }
        }

        public PaperOrientation Orientation
        {
            get
            {
                return orientation;
            }
            set
            {
                orientation = value;
            }
        }

        public PaperMargins Margins
        {
            get
            {
                return margins;
            }
            set
            {
                margins = value;
            }
        }

        /// <summary>
        /// Portrait takes the width from the paper height, every other orientation from the paper
        /// width; left and right margins are subtracted either way. Example: paper 210 by 297 with
        /// 10 on each side gives 277 in Portrait and 190 otherwise.
        /// </summary>
        public double PaperPrintingWidth
        {
            get
            {
                PaperOrientation effectiveOrientation = orientation;
                switch (effectiveOrientation)
                {
                    case PaperOrientation.Portrait:
                            return size.PaperHeight - margins.Left - margins.Right;
                    default:
                        return size.PaperWidth - margins.Left - margins.Right;
                }
            }
        }

        /// <summary>
        /// Mirrors PaperPrintingWidth with the top and bottom margins, so in Portrait the height
        /// comes from the paper width.
        /// </summary>
        public double PaperPrintingHeight
        {
            get
            {
                PaperOrientation effectiveOrientation = orientation;
                switch (effectiveOrientation)
                {
                    case PaperOrientation.Portrait:
                        return size.PaperWidth - margins.Top - margins.Bottom;
                    default:
                        return size.PaperHeight - margins.Top - margins.Bottom;
                }
            }
        }

        /// <summary>
        /// Width over height of the printable area; a zero printable height gives an infinite or
        /// NaN ratio under double arithmetic.
        /// </summary>
        public double PaperPrintingAspectRatio
        {
            get
            {
                return PaperPrintingWidth/PaperPrintingHeight;
            }
        }

        /// <summary>
        /// Builds a new instance on each read, so a caller can change it without affecting others.
        /// </summary>
        public static Paper Default
        {
            get
            {
                return new Paper();
            }
        }

        public string TypeHumanName
        {
            get
            {
                return "paper";
            }
        }


        /// <summary>
        /// Parses the value from its Base64-encoded binary form.
        /// </summary>
        /// <param name="value">The value of the property to parse.</param>
        public void Parse(string value)
        {
            // Reads name, width, height, orientation as a 32-bit integer, then margins left, top,
            // right, bottom; this order must match SerializeToString or every later field is read
            // from the wrong bytes.
            Base64Encoder.Decode
            (
                value,
                reader =>
                {
                    var name = reader.ReadString();
                    var w = reader.ReadSingle();
                    var h = reader.ReadSingle();
                    size = new PaperSize(name, w, h);
                    orientation = (PaperOrientation) reader.ReadInt32();
                    margins = new PaperMargins(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                }
            );
        }

        /// <summary>
        /// The parsing context is not used.
        /// </summary>
        public void Parse(string value, ParsingContext parsingContext)
        {
            Parse(value);
        }

        public string SerializeToString()
        {
            return Base64Encoder.Encode
            (
                writer =>
                {
                    writer.Write(size.Name);
                    writer.Write(size.PaperWidth);
                    writer.Write(size.PaperHeight);
                    writer.Write((int) orientation);
                    writer.Write(margins.Left);
                    writer.Write(margins.Top);
                    writer.Write(margins.Right);
                    writer.Write(margins.Bottom);
                }
            );
        }

        /// <summary>
        /// Margins are cloned so editing the copy's margins leaves this paper's untouched; size is
        /// assigned directly.
        /// </summary>
        public Paper Clone()
        {
            return new Paper
                {
                   size = this.size,
                   orientation = this.orientation,
                   margins = this.margins.Clone(),
                };
        }
    }
}
