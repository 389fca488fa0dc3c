/*
 * Holds an icon to draw at a list of placements: an image location, a width, horizontal and
 * vertical alignment, and the placements. All of these go to the painter's DrawIcon in one call.
 */
using System.Collections.Generic;

using Valtenor.Geometry;

namespace Karta.Painting.DocPainting.Commands
{
	public class IconCommand : IMapPaintDocCommand
	{
		private readonly string imageLocation;
		private readonly float width;
		private readonly Alignment horizontalAlignment;
		private readonly Alignment verticalAlignment;
		/// <summary>
		/// Filled once in the constructor from the caller's sequence, so later changes to that
		/// sequence do not reach this command.
		/// </summary>
		private readonly List<ShapePlacement> placements = new List<ShapePlacement>();
		
		public IconCommand(string imageLocation, float width, Alignment horizontalAlignment, Alignment verticalAlignment,
		                   IEnumerable<ShapePlacement> placements)
		{
			this.imageLocation = imageLocation;
			this.width = width;
			this.horizontalAlignment = horizontalAlignment;
			this.verticalAlignment = verticalAlignment;
			// AddRange enumerates the sequence once, and a null sequence throws
			// ArgumentNullException here.
			this.placements.AddRange(placements);
		}
		
		public string ImageLocation
		{
			get { return imageLocation; }
		}
		
		public float Width
		{
			get { return width; }
		}

		public Alignment HorizontalAlignment
		{
			get { return horizontalAlignment; }
		}

		public Alignment VerticalAlignment
		{
			get { return verticalAlignment; }
		}

		/// <summary>
		/// Returns the live list, so adding or removing entries through it changes what Paint
		/// draws.
		/// </summary>
		public IList<ShapePlacement> Placements
		{
			get { return placements; }
		}
		
		public void Paint(IPainter painter, MapPaintDocument ownerDocument)
		{
			painter.DrawIcon(imageLocation, width, horizontalAlignment, verticalAlignment, placements);
		}
	}
}
