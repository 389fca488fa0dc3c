/*
 * Value type that locates a point in source text both as a line/column pair and as a character
 * offset into the stream. Positions can be combined with + to apply a relative offset, are
 * compared on all three fields, and print as line/column for messages.
 */
namespace Valtenor.Common.Parsing
{
    using System.Globalization;

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2231:OverloadOperatorEqualsOnOverridingValueTypeEquals")]
    public struct TextPosition
    {
        private int line;
        private int column;
        private int streamPosition;

        /// <summary>
        /// Treats the text as a single line: the column equals the stream offset and the line is 0.
        /// </summary>
        public TextPosition(int streamPosition)
        {
            this.streamPosition = streamPosition;
            this.line = 0;
            this.column = streamPosition;
        }

        /// <summary>
        /// Stream offset is left at 0, so a position built this way compares unequal to one with
        /// the same line and column but a real offset.
        /// </summary>
        public TextPosition(int line, int column)
        {
            this.line = line;
            this.column = column;
            this.streamPosition = 0;
        }

        public TextPosition(int line, int column, int streamPosition)
        {
            this.line = line;
            this.column = column;
            this.streamPosition = streamPosition;
        }

        public int Line
        {
            get
            { return line; }

            set
            { line = value; }
        }

        public int Column
        {
            get
            { return column; }

            set 
            { column = value; }
        }

        public int StreamPosition
        {
            get
            { return streamPosition; }

            set 
            { streamPosition = value; }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2225:OperatorOverloadsHaveNamedAlternates")]
        public static TextPosition operator+(TextPosition a, TextPosition b)
        {
            if (b.line == 0)
            {
                return new TextPosition(a.line, a.column + b.column, a.streamPosition + b.streamPosition);
            }

            return new TextPosition(a.line + b.line, b.column, a.streamPosition + b.streamPosition);
        }

        public override bool Equals(object obj)
        {
            if (obj == null || this.GetType() != obj.GetType())
            {
                return false;
            }

            TextPosition temp = (TextPosition) obj;

            return (this.line == temp.line) && (this.column == temp.column) && (this.streamPosition == temp.streamPosition);
        }

        public override int GetHashCode()
        {
            // Hashes only the stream offset; equal positions always share it, so this stays
            // consistent with Equals.
            return this.streamPosition.GetHashCode();
        }

        public static bool operator ==(TextPosition position1, TextPosition position2)
        {
            return position1.Equals(position2);
        }

        public static bool operator !=(TextPosition position1, TextPosition position2)
        {
            return !(position1 == position2);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}/{1}", line, column);
        }
    }
}
