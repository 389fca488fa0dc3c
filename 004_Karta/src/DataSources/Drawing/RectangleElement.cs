/*
 * Draws a rectangle given in map coordinates as an outline, but only when the current rendering
 * options share a bit with its inclusion mask and none with its exclusion mask. Both corners are
 * projected, then put in order per axis so the painter gets a top-left point and a positive size.
 * The element adds no labels.
 */
using Valtenor.Cartography;
using Valtenor.Cartography.AutoLabelPlacement;
using Valtenor.Geometry;
using Karta.Painting;


namespace Karta.DataSources.Drawing {
	public class RectangleElement : IDrawingElement {
		private readonly int ownerLayerId;
		private readonly Bounds2 bounds;
		private readonly PaintStyling style;
		private readonly MapRenderingOptions inclusionOptions;
		private readonly MapRenderingOptions exclusionOptions;


		public RectangleElement(int ownerLayerId, Bounds2 bounds, PaintStyling style, MapRenderingOptions inclusionOptions,
		                        MapRenderingOptions exclusionOptions) {
			this.ownerLayerId = ownerLayerId;
			this.bounds = bounds;
			this.style = style;
			this.inclusionOptions = inclusionOptions;
			this.exclusionOptions = exclusionOptions;
		}


		public int OwnerLayerId {
			get { return ownerLayerId; }
		}

		public void Paint(IMapRenderingContext context) {
			// At least one inclusion bit must be set in the current options, so an
			// inclusionOptions of zero hides the rectangle in every render.
			if ((context.MapRenderingSettings.Options & inclusionOptions) == 0) {
				return;
			}
			if ((context.MapRenderingSettings.Options & exclusionOptions) != 0) {
				return;
			}

			context.Painter.BeginGroup("rectangle", style);
			var minp = (IPointF2)context.MapProjection.Project(bounds.MinPoint);
			var maxp = (IPointF2)context.MapProjection.Project(bounds.MaxPoint);
			float x, y, width, height;
			// Projection can reverse either axis, so each axis is sorted: minp (10, 80) and maxp
			// (50, 20) give x 10, width 40, y 20, height 60.
			if (minp.X < maxp.X) {
				x = minp.X;
				width = maxp.X - minp.X;
			} else {
				x = maxp.X;
				width = minp.X - maxp.X;
			}
			if (minp.Y < maxp.Y) {
				y = minp.Y;
				height = maxp.Y - minp.Y;
			} else {
				y = maxp.Y;
				height = minp.Y - maxp.Y;
			}
			context.Painter.PaintRectangle(PaintOperation.Outline, x, y, width, height);
		}

		public void CollectLabels(LabelPlacementProblem labels, IMapRenderingContext context) {
		}

		public void PaintLabels(LabelPlacementSolution labels, IMapRenderingContext context) {
		}


		public IPaintableMapElement CloneElementForRendering() {
			// The clone gets its style from CloneStyle, while bounds and masks are passed as they
			// are.
			return new RectangleElement(ownerLayerId, bounds, style.CloneStyle(), inclusionOptions, exclusionOptions);
		}
	}
}
