using Valtenor.Cartography;
using Valtenor.Cartography.AutoLabelPlacement;
using Valtenor.OsmLibrary.Properties;
using Karta.Painting;
using Karta.RenderingRules;

namespace Karta.MapElements
{
	/// <summary>
	///   Class which holds the information about how to paint the background of the map,
	/// </summary>
	public class MapBackgroundElement : MapElementUsingSymbolData
	{
		/// <summary>
		/// Painting style of the background
		/// </summary>
		private PaintStyling mapBackgroundStyle;

		private INumericZoomableValue mapBackgroundOpacity = new NumericZoomableValue(1);

		private const string GroupName = "map background";

		/// <summary>
		/// Initializes a new instance of the <see cref="MapBackgroundElement"/> class.
		/// </summary>
		/// <param name="symbolData">The symbol data.</param>
		public MapBackgroundElement(SymbolData symbolData) : base(symbolData)
		{
			this.mapBackgroundStyle = new PaintStyling();
			// The colour goes into "fill-color" because the background is painted by clearing with
			// this group's style rather than by stroking.
			this.mapBackgroundStyle.Set<int>("fill-color", this.RenderingProperties.Get<int>("map-background-color"));
			this.mapBackgroundOpacity = this.RenderingProperties.Get<INumericZoomableValue>("map-background-opacity");
		}

		#region IMapElement Members

		/// <summary>
		/// Paints the element to specified bitmap in the given map context.
		/// </summary>
		/// <param name="context">The context.</param>
		public override void Paint(IMapRenderingContext context)
		{
			// there's no need to using IsVisibleInContext method since background is ALWAYS visible

			context.SetReferenceValue(1);
			this.mapBackgroundStyle.Set<float>("fill-opacity", (float)this.mapBackgroundOpacity.CalculateValue(context));

			// The group must be begun before Clear, so the clear uses this background style.
			context.Painter.BeginGroup(GroupName, this.mapBackgroundStyle);
			context.Painter.Clear();
		}

		/// <summary>
		/// Collection of all labels. If constructor of derived type does not take all the information, it MUST NOT create
		/// any graphic object - use <see cref="IMapRenderingContext.Painter"/> instead
		/// </summary>
		/// <param name="labels">The labels.</param>
		/// <param name="context">The context.</param>
		public override void CollectLabels(LabelPlacementProblem labels, IMapRenderingContext context)
		{
		}

		/// <summary>
		/// Paints the elements from the labels collection to specified bitmap in the given map context.
		/// </summary>
		/// <param name="labels">The labels.</param>
		/// <param name="context">The context.</param>
		public override void PaintLabels(LabelPlacementSolution labels, IMapRenderingContext context)
		{
		}

		/// <summary>
		/// The clone builds itself again from the same SymbolData. It then gets its own copy of the
		/// style, so changing the opacity on one element does not affect the other, and CopyToClone
		/// carries the zoom limits across.
		/// </summary>
		public override IPaintableMapElement CloneElementForRendering()
		{
			MapBackgroundElement rc = new MapBackgroundElement(this.SymbolData);
			rc.mapBackgroundStyle = this.mapBackgroundStyle.CloneStyle();
			rc.mapBackgroundOpacity = this.mapBackgroundOpacity;
			this.CopyToClone(rc);
			return rc;
		}

		#endregion
	}
}
