using System.IO;
using Valtenor.Common.BinaryProcessing;
using Valtenor.Common.Misc;

namespace Valtenor.Geometry.ExternalFormats.Shapefiles
{
	/// <summary>
	/// The 100-byte main file header of a .shp or .shx file (ESRI Shapefile Technical
	/// Description, 1998): file code and length big-endian, the rest little-endian.
	/// </summary>
	public class MainFileHeader
	{
		public const int FileCode = 9994;
		public const int SupportedVersion = 1000;
		public const int HeaderBytesLength = 100;

		public MainFileHeader()
		{
			Version = SupportedVersion;
			BoundingBox = new Bounds2();
		}

		public ShapeType ShapeType { get; set; }

		/// <summary>
		/// The length of the whole file in 16-bit words, the header included.
		/// </summary>
		public int FileLength { get; set; }

		public int Version { get; set; }

		/// <summary>
		/// The X/Y bounds of all shapes.
		/// </summary>
		public Bounds2 BoundingBox { get; set; }

		public double ZMin { get; set; }
		public double ZMax { get; set; }
		public double MMin { get; set; }
		public double MMax { get; set; }

		public void Write(BinaryWriterEx writer)
		{
			writer.WriteBigEndian(FileCode);
			for (int i = 0; i < 5; i++)
				writer.WriteBigEndian(0);
			writer.WriteBigEndian(FileLength);
			writer.Write(Version);
			writer.Write((int)ShapeType);
			Bounds2 bounds = BoundingBox != null && BoundingBox.IsSet ? BoundingBox : Bounds2.Zero;
			writer.Write(bounds.MinX);
			writer.Write(bounds.MinY);
			writer.Write(bounds.MaxX);
			writer.Write(bounds.MaxY);
			writer.Write(ZMin);
			writer.Write(ZMax);
			writer.Write(MMin);
			writer.Write(MMax);
		}

		/// <exception cref="InvalidFileFormatException">The file code or version is wrong.</exception>
		public static MainFileHeader Read(BinaryReader reader)
		{
			MainFileHeader header = new MainFileHeader();
			int fileCode = ReadBigEndianInt32(reader);
			if (fileCode != FileCode)
				throw new InvalidFileFormatException("SHP", "Invalid shapefile file code " + fileCode);
			for (int i = 0; i < 5; i++)
				ReadBigEndianInt32(reader);
			header.FileLength = ReadBigEndianInt32(reader);
			header.Version = reader.ReadInt32();
			if (header.Version != SupportedVersion)
				throw new InvalidFileFormatException("SHP", "Unsupported shapefile version " + header.Version);
			header.ShapeType = (ShapeType)reader.ReadInt32();
			double minX = reader.ReadDouble();
			double minY = reader.ReadDouble();
			double maxX = reader.ReadDouble();
			double maxY = reader.ReadDouble();
			header.BoundingBox = new Bounds2(minX, minY, maxX, maxY);
			header.ZMin = reader.ReadDouble();
			header.ZMax = reader.ReadDouble();
			header.MMin = reader.ReadDouble();
			header.MMax = reader.ReadDouble();
			return header;
		}

		/// <summary>
		/// Reads a 32-bit integer stored in big-endian byte order.
		/// </summary>
		public static int ReadBigEndianInt32(BinaryReader reader)
		{
			byte[] bytes = reader.ReadBytes(4);
			if (bytes.Length < 4)
				throw new EndOfStreamException();
			return (bytes[0] << 24) | (bytes[1] << 16) | (bytes[2] << 8) | bytes[3];
		}
	}
}
