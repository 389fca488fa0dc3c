namespace Valtenor.Common.BinaryProcessing
{
    using System;
    using System.IO;

    /// <summary>
    /// <see cref="BinaryWriter"/> (little-endian) that can also write big-endian values, as formats such as
    /// ESRI shapefiles mix both.
    /// </summary>
    public class BinaryWriterEx : BinaryWriter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BinaryWriterEx"/> class.
        /// </summary>
        /// <param name="output">The stream to write to.</param>
        public BinaryWriterEx(Stream output)
            : base(output)
        {
        }

        /// <summary>
        /// Writes a 32-bit integer in big-endian byte order.
        /// </summary>
        /// <param name="value">The value.</param>
        public void WriteBigEndian(int value)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }

            this.Write(bytes);
        }
    }
}
