using System.IO;
using Valtenor.Common.BinaryProcessing;

namespace Valtenor.Geometry.ExternalFormats.Shapefiles
{
	/// <summary>
	/// A shapefile record without geometry (shape type 0); it keeps the records in line with the
	/// attribute table.
	/// </summary>
	public class NullShape : IShape
	{
		public ShapeType ShapeType
		{
			get { return ShapeType.NullShape; }
		}

		/// <summary>
		/// Not set: a null shape covers nothing.
		/// </summary>
		public Bounds2 BoundingBox
		{
			get { return new Bounds2(); }
		}

		public int BytesLength
		{
			get { return 4; }
		}

		public void Read(BinaryReader reader, int contentLength)
		{
			// Only the shape type; any extra bytes are skipped.
			reader.ReadBytes(contentLength);
		}

		public void Write(BinaryWriterEx writer, MainFileHeader mainFileHeader)
		{
			writer.Write((int)ShapeType.NullShape);
		}
	}
}
