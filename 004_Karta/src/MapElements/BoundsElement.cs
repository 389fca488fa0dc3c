using Valtenor.Cartography;
using Valtenor.Cartography.AutoLabelPlacement;
using Valtenor.Geometry;
using Valtenor.MapProjections;
using Valtenor.OsmLibrary.Properties;
using Karta.Painting;

namespace Karta.MapElements
{
	/// <summary>
	/// Fills a rectangular area given in WGS84 degrees, e.g. the data bounds painted as sea
	/// before the coastline land polygons are drawn over it.
	/// </summary>
	public class BoundsElement : IPaintableMapElement
	{
		/// <summary>
		/// The SRID of the bounds coordinates (WGS84 longitude/latitude).
		/// </summary>
		private const int BoundsSrid = 4326;

		private readonly Bounds2 bounds;
		private readonly int ownerLayerId;
		private readonly string groupName;
		private PaintStyling style = new PaintStyling();
		private INumericZoomableValue mapSeaOpacity = new NumericZoomableValue(1);

		/// <summary>
		/// Creates the element for the bounds; the group name names the painted group (e.g. "sea").
		/// </summary>
		public BoundsElement(Bounds2 bounds, int ownerLayerId, string groupName)
		{
			this.bounds = bounds;
			this.ownerLayerId = ownerLayerId;
			this.groupName = groupName;
		}

		public int OwnerLayerId
		{
			get { return ownerLayerId; }
		}

		/// <summary>
		/// The fill style (colour, texture); the opacity is set from <see cref="MapSeaOpacity"/>
		/// at paint time.
		/// </summary>
		public PaintStyling Style
		{
			get { return style; }
			set { style = value; }
		}

		public INumericZoomableValue MapSeaOpacity
		{
			get { return mapSeaOpacity; }
			set { mapSeaOpacity = value; }
		}

		public void Paint(IMapRenderingContext context)
		{
			IMapProjection proj = context.MapProjection.GetProjectionForSrid(BoundsSrid);
			if (proj.IsHidden(bounds))
			{
				return;
			}

			context.SetReferenceValue(1);
			style.Set("fill-opacity", (float)mapSeaOpacity.CalculateValue(context));
			context.Painter.BeginGroup(groupName, style);

			PointD2List corners = new PointD2List(4);
			corners.AddPoint(bounds.MinX, bounds.MinY);
			corners.AddPoint(bounds.MaxX, bounds.MinY);
			corners.AddPoint(bounds.MaxX, bounds.MaxY);
			corners.AddPoint(bounds.MinX, bounds.MaxY);
			context.Painter.PaintPolygon(PaintOperation.Fill, proj.Project(corners));
		}

		public void CollectLabels(LabelPlacementProblem labels, IMapRenderingContext context)
		{
		}

		public void PaintLabels(LabelPlacementSolution labels, IMapRenderingContext context)
		{
		}

		/// <summary>
		/// The clone shares the bounds and opacity value but gets its own copy of the style.
		/// </summary>
		public IPaintableMapElement CloneElementForRendering()
		{
			BoundsElement clone = new BoundsElement(bounds, ownerLayerId, groupName);
			clone.style = style.CloneStyle();
			clone.mapSeaOpacity = mapSeaOpacity;
			return clone;
		}
	}
}
