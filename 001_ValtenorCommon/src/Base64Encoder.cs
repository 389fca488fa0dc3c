namespace Valtenor.Common
{
    using System;
    using System.IO;

    /// <summary>
    /// Stores binary-written values as Base64 text.
    /// </summary>
    public static class Base64Encoder
    {
        /// <summary>
        /// Writes values with the writer action and returns the bytes as Base64 text.
        /// </summary>
        /// <param name="write">Writes the values.</param>
        /// <returns>The Base64 text.</returns>
        public static string Encode(Action<BinaryWriter> write)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    write(writer);
                    writer.Flush();
                    return Convert.ToBase64String(stream.ToArray());
                }
            }
        }

        /// <summary>
        /// Decodes the Base64 text and reads the values with the reader action.
        /// </summary>
        /// <param name="text">The Base64 text.</param>
        /// <param name="read">Reads the values.</param>
        public static void Decode(string text, Action<BinaryReader> read)
        {
            using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(text)))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    read(reader);
                }
            }
        }
    }
}
