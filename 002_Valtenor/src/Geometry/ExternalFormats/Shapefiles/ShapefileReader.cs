/*
 * Reads the .shp file record by record: after the 100-byte header, each record's 8-byte header
 * gives its content length in 16-bit words, the content is read whole into a buffer, and ReadShape
 * picks the shape class from its first integer and lets that shape parse the buffer. The loop
 * stops once fewer than 8 bytes remain before the file length the header declares. Then the .dbf
 * of the same name is read when it exists; otherwise Attributes stays null.
 */
using System.IO;
using Valtenor.Common.FileSystem;
using Valtenor.Common.Misc;
using Valtenor.Geometry.ExternalFormats.Dbase;

namespace Valtenor.Geometry.ExternalFormats.Shapefiles
{
	/// <summary>
	/// Reads a shapefile: the shapes from the .shp file and the attributes from the .dbf file of
	/// the same name (when it exists). Null shapes and PolyLines are supported.
	/// </summary>
	public class ShapefileReader : IShapefileReader
	{
		private readonly IFileSystem fileSystem;
		private readonly DbaseFileReader dbaseFileReader;

		public ShapefileReader(IFileSystem fileSystem, DbaseFileReader dbaseFileReader)
		{
			this.fileSystem = fileSystem;
			this.dbaseFileReader = dbaseFileReader;
		}

		/// <exception cref="InvalidFileFormatException">The file is not a valid shapefile.</exception>
		public ShapefileFile Read(string fileName)
		{
			ShapefileFile shapefile = new ShapefileFile();
			using (Stream stream = fileSystem.OpenFileToRead(Path.ChangeExtension(fileName, ".shp")))
			using (BinaryReader reader = new BinaryReader(stream))
			{
				MainFileHeader header = MainFileHeader.Read(reader);
				// FileLength counts 16-bit words; multiplying as long keeps a large count from
				// overflowing, e.g. 1000 words give 2000 bytes.
				long fileBytes = header.FileLength * 2L;
				long position = MainFileHeader.HeaderBytesLength;
				while (position + 8 <= fileBytes)
				{
					// Record header: number and content length in 16-bit words, big-endian.
					MainFileHeader.ReadBigEndianInt32(reader);
					// Content under 4 bytes cannot hold the shape type; a record running past the
					// declared file length is rejected.
					int contentLength = MainFileHeader.ReadBigEndianInt32(reader) * 2;
					if (contentLength < 4 || position + 8 + contentLength > fileBytes)
						throw new InvalidFileFormatException("SHP", "Invalid record length in file '" + fileName + "'");

					byte[] content = reader.ReadBytes(contentLength);
					// ReadBytes returns fewer bytes at the end of the stream instead of throwing.
					if (content.Length < contentLength)
						throw new InvalidFileFormatException("SHP", "Unexpected end of file '" + fileName + "'");
					shapefile.AddShape(ReadShape(content, fileName));
					position += 8 + contentLength;
				}
			}

			string dbfFileName = Path.ChangeExtension(fileName, ".dbf");
			if (fileSystem.DoesFileExist(dbfFileName))
				shapefile.Attributes = dbaseFileReader.Read(dbfFileName);

			return shapefile;
		}

		private static IShape ReadShape(byte[] content, string fileName)
		{
			using (BinaryReader contentReader = new BinaryReader(new MemoryStream(content)))
			{
				ShapeType shapeType = (ShapeType)contentReader.ReadInt32();
				IShape shape;
				switch (shapeType)
				{
					case ShapeType.NullShape:
						shape = new NullShape();
						break;
					case ShapeType.PolyLine:
						shape = new PolyLine();
						break;
					default:
						throw new InvalidFileFormatException(
							"SHP", "Unsupported shape type " + shapeType + " in file '" + fileName + "'");
				}

				// Rewinds so that each shape's Read starts at the shape type it checks or skips.
				contentReader.BaseStream.Position = 0;
				shape.Read(contentReader, content.Length);
				return shape;
			}
		}
	}
}
