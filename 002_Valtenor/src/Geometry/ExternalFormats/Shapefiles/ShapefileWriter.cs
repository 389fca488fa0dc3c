/*
 * Makes two passes over the shapes. The first sets the header's shape type to the first non-null
 * type, extends its bounding box, and sums the .shp length in words: 50 for the header plus, per
 * shape, 4 for the record header and its content words. The second writes the .shp records
 * numbered from 1, then the .shx with the same header, whose FileLength is reset, and one offset
 * and length pair per record.
 */
using System.IO;
using Valtenor.Common.BinaryProcessing;
using Valtenor.Common.FileSystem;
using Valtenor.Geometry.ExternalFormats.Dbase;

namespace Valtenor.Geometry.ExternalFormats.Shapefiles
{
	/// <summary>
	/// Writes a shapefile: the shapes (.shp), their index (.shx) and, when the file has
	/// attributes, the attribute table (.dbf), all under the given name with those extensions.
	/// </summary>
	public class ShapefileWriter : IShapefileWriter
	{
		private readonly IFileSystem fileSystem;
		private readonly IDbaseFileWriter dbaseFileWriter;

		public ShapefileWriter(IFileSystem fileSystem, IDbaseFileWriter dbaseFileWriter)
		{
			this.fileSystem = fileSystem;
			this.dbaseFileWriter = dbaseFileWriter;
		}

		public void Write(ShapefileFile shapefile, string fileName)
		{
			MainFileHeader header = new MainFileHeader();
			// Null shape type stands for a type not yet known; a file of only null shapes keeps
			// it.
			header.ShapeType = ShapeType.NullShape;
			int fileWords = MainFileHeader.HeaderBytesLength / 2;
			foreach (IShape shape in shapefile.Shapes)
			{
				// All shapes of a shapefile share one type; null shapes may appear among them.
				if (header.ShapeType == ShapeType.NullShape)
					header.ShapeType = shape.ShapeType;
				else if (shape.ShapeType != ShapeType.NullShape && shape.ShapeType != header.ShapeType)
					throw new InvalidDataException("A shapefile cannot mix shape types.");
				header.BoundingBox.ExtendWith(shape.BoundingBox);
				// A PolyLine with one part and 2 points has 4+32+4+4+4+32 = 80 bytes, so it adds 4
				// + 40 = 44 words.
				fileWords += 4 + shape.BytesLength / 2;
			}

			header.FileLength = fileWords;
			using (Stream stream = fileSystem.OpenFileToWrite(Path.ChangeExtension(fileName, ".shp")))
			using (BinaryWriterEx writer = new BinaryWriterEx(stream))
			{
				header.Write(writer);
				int recordNumber = 1;
				foreach (IShape shape in shapefile.Shapes)
				{
					writer.WriteBigEndian(recordNumber++);
					writer.WriteBigEndian(shape.BytesLength / 2);
					shape.Write(writer, header);
				}
			}

			// Each .shx entry is 8 bytes, so 3 shapes give 50 + 12 = 62 words.
			header.FileLength = MainFileHeader.HeaderBytesLength / 2 + 4 * shapefile.ShapesCount;
			using (Stream stream = fileSystem.OpenFileToWrite(Path.ChangeExtension(fileName, ".shx")))
			using (BinaryWriterEx writer = new BinaryWriterEx(stream))
			{
				header.Write(writer);
				int offsetWords = MainFileHeader.HeaderBytesLength / 2;
				foreach (IShape shape in shapefile.Shapes)
				{
					// The offset in words points at the record header in the .shp, starting at 50
					// after the file header.
					writer.WriteBigEndian(offsetWords);
					writer.WriteBigEndian(shape.BytesLength / 2);
					offsetWords += 4 + shape.BytesLength / 2;
				}
			}

			if (shapefile.Attributes != null)
				dbaseFileWriter.Write(shapefile.Attributes, Path.ChangeExtension(fileName, ".dbf"));
		}
	}
}
