/*
 * Shapefile shape contract with a type, a bounding box and a byte length; it reads from a
 * BinaryReader given a content length, and writes using the main file header.
 */
using System.IO;
using Valtenor.Common.BinaryProcessing;
using Valtenor.Geometry;

namespace Valtenor.Geometry.ExternalFormats.Shapefiles
{
	public interface IShape
	{
		ShapeType ShapeType { get; }
		Bounds2 BoundingBox { get; }
		int BytesLength { get; }

		void Read( BinaryReader reader, int contentLength );
		void Write( BinaryWriterEx writer, MainFileHeader mainFileHeader );
	}
}
