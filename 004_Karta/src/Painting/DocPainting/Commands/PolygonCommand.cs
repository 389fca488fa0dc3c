/*
 * Records a polygon as a paint operation plus its points, which are stored in a PointF2Array built
 * from the caller's list. Both are passed to the painter's PaintPolygon.
 */
using System.Diagnostics.CodeAnalysis;

using Valtenor.Geometry;

namespace Karta.Painting.DocPainting.Commands
{
	public class PolygonCommand : IMapPaintDocCommand
	{
		private readonly PaintOperation operation;
		private readonly PointF2Array points;
		
		public PolygonCommand(PaintOperation operation, IPointF2List points)
		{
			this.operation = operation;
			this.points = new PointF2Array(points);
		}
		
		public PaintOperation Operation
		{
			get { return operation; }
		}

		/// <summary>
		/// The field is typed PointF2Array, but callers see it only through the IPointF2List
		/// interface.
		/// </summary>
		[SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
		public IPointF2List Points
		{
			get { return points; }
		}

		public void Paint(IPainter painter, MapPaintDocument ownerDocument)
		{
			painter.PaintPolygon(operation, points);
		}
	}
}
