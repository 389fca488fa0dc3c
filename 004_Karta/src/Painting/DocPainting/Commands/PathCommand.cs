/*
 * Stores a path and hands it to the painter's DrawPath. Unlike the other commands, it exposes no
 * property for its data.
 */
using System;

using Valtenor.Geometry;

namespace Karta.Painting.DocPainting.Commands
{
	[Obsolete("Currently not used")]
	public class PathCommand : IMapPaintDocCommand
	{
		private readonly PaintingPath path;
		
		public PathCommand(PaintingPath path)
		{
			this.path = path;
		}

		public void Paint(IPainter painter, MapPaintDocument ownerDocument)
		{
			painter.DrawPath(path);
		}
	}
}
