using System;
using Valtenor.Cartography;
using Valtenor.Cartography.AutoLabelPlacement;
using Valtenor.Geometry;
using Valtenor.MapProjections;
using Valtenor.Rasters;
using Karta.Painting;

namespace Karta.MapElements
{
	/// <summary>
	/// Draws a georeferenced bitmap (e.g. a scanned map) stretched over the view rectangle of its
	/// raster bounds.
	/// </summary>
	public class ImageElement : IPaintableMapElement
	{
		private const string GroupName = "image";

		private readonly IBitmapRaster raster;
		private readonly int ownerLayerId;

		public ImageElement(IBitmapRaster raster, int ownerLayerId)
		{
			this.raster = raster;
			this.ownerLayerId = ownerLayerId;
		}

		public int OwnerLayerId
		{
			get { return ownerLayerId; }
		}

		/// <summary>
		/// Nothing is drawn for an empty raster or one lying outside the view.
		/// </summary>
		public void Paint(IMapRenderingContext context)
		{
			if (raster == null || raster.IsEmpty)
			{
				return;
			}

			IMapProjection proj = context.MapProjection.GetProjectionForSrid(raster.Srid);
			Bounds2 rasterBounds = raster.RasterBbox.Bounds;
			if (proj.IsHidden(rasterBounds))
			{
				return;
			}

			PointF2 p1 = proj.Project(rasterBounds.MinPoint);
			PointF2 p2 = proj.Project(rasterBounds.MaxPoint);

			// The view Y axis points down, so the maximum corner gives the top edge.
			float left = Math.Min(p1.X, p2.X);
			float top = Math.Min(p1.Y, p2.Y);
			float width = Math.Abs(p2.X - p1.X);
			float height = Math.Abs(p2.Y - p1.Y);

			context.Painter.BeginGroup(GroupName, new PaintStyling());
			context.Painter.DrawBitmap(raster, left, top, width, height);
		}

		public void CollectLabels(LabelPlacementProblem labels, IMapRenderingContext context)
		{
		}

		public void PaintLabels(LabelPlacementSolution labels, IMapRenderingContext context)
		{
		}

		/// <summary>
		/// The clone draws the same raster; the layer already hands a private copy of the raster
		/// to elements used for rendering.
		/// </summary>
		public IPaintableMapElement CloneElementForRendering()
		{
			return new ImageElement(raster, ownerLayerId);
		}
	}
}
