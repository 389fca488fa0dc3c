using System;
using System.IO;
using Valtenor.Common.BinaryProcessing;
using Valtenor.Common.Misc;

namespace Valtenor.Geometry.ExternalFormats.Shapefiles
{
	/// <summary>
	/// A shapefile PolyLine (shape type 3): one or more parts (lines), all points in one list and
	/// Parts holding the index of the first point of each part.
	/// </summary>
	public class PolyLine : IShape
	{
		private int[] parts = new int[0];
		private PointD2List points = new PointD2List();

		public ShapeType ShapeType
		{
			get { return ShapeType.PolyLine; }
		}

		/// <summary>
		/// The index of the first point of each part, in increasing order starting with 0.
		/// </summary>
		public int[] Parts
		{
			get { return parts; }
			set { parts = value ?? new int[0]; }
		}

		public PointD2List Points
		{
			get { return points; }
			set { points = value ?? new PointD2List(); }
		}

		public Bounds2 BoundingBox
		{
			get { return new Bounds2(points); }
		}

		/// <summary>
		/// The record content: type, box, counts, part indices and 16 bytes per point.
		/// </summary>
		public int BytesLength
		{
			get { return 4 + 32 + 4 + 4 + 4 * parts.Length + 16 * points.PointsCount; }
		}

		/// <summary>
		/// The points of one part: from its first point up to the first point of the next part
		/// (or the end).
		/// </summary>
		public IPointD2List ExtractPointsForPart(int part)
		{
			if (part < 0 || part >= parts.Length)
				throw new ArgumentOutOfRangeException("part");
			int start = parts[part];
			int end = part + 1 < parts.Length ? parts[part + 1] : points.PointsCount;
			return points.Extract(start, end - start);
		}

		/// <exception cref="InvalidFileFormatException">The content is not a valid PolyLine.</exception>
		public void Read(BinaryReader reader, int contentLength)
		{
			int shapeType = reader.ReadInt32();
			if (shapeType != (int)ShapeType.PolyLine)
				throw new InvalidFileFormatException("SHP", "Expected a PolyLine record, found shape type " + shapeType);
			// The box is computed from the points.
			reader.ReadBytes(32);
			int partsCount = reader.ReadInt32();
			int pointsCount = reader.ReadInt32();
			if (partsCount < 0 || pointsCount < 0 || 44 + 4L * partsCount + 16L * pointsCount > contentLength)
				throw new InvalidFileFormatException("SHP", "Invalid PolyLine record length");

			parts = new int[partsCount];
			for (int i = 0; i < partsCount; i++)
			{
				parts[i] = reader.ReadInt32();
				if (parts[i] < 0 || parts[i] > pointsCount || (i > 0 && parts[i] < parts[i - 1]))
					throw new InvalidFileFormatException("SHP", "Invalid PolyLine part index " + parts[i]);
			}

			points = new PointD2List(pointsCount);
			for (int i = 0; i < pointsCount; i++)
			{
				double x = reader.ReadDouble();
				double y = reader.ReadDouble();
				points.AddPoint(x, y);
			}

			// Skips optional trailing bytes of the record.
			int rest = contentLength - BytesLength;
			if (rest > 0)
				reader.ReadBytes(rest);
		}

		public void Write(BinaryWriterEx writer, MainFileHeader mainFileHeader)
		{
			writer.Write((int)ShapeType.PolyLine);
			Bounds2 box = BoundingBox;
			if (!box.IsSet)
				box = Bounds2.Zero;
			writer.Write(box.MinX);
			writer.Write(box.MinY);
			writer.Write(box.MaxX);
			writer.Write(box.MaxY);
			writer.Write(parts.Length);
			writer.Write(points.PointsCount);
			foreach (int part in parts)
				writer.Write(part);
			points.ForEachPoint((x, y) =>
			{
				writer.Write(x);
				writer.Write(y);
			});
		}
	}
}
