using System.Collections.Generic;
using Valtenor.Cartography;
using Valtenor.Cartography.AutoLabelPlacement;
using Valtenor.Geometry;
using Valtenor.Geometry.Algorithms.Curves.CurveInterpolation;
using Valtenor.Geometry.Algorithms.Polylines.Offsetting;
using Valtenor.Geometry.Algorithms.Polygons;
using Valtenor.MapProjections;
using Valtenor.OsmLibrary.Features;
using Valtenor.OsmLibrary.Properties;
using Karta.Painting;
using Karta.RenderingRules;
using Valtenor.OsmLibrary;

namespace Karta.MapElements
{
	/// <summary>
	///   Class that encapsulates the OSM rendering capabilities using the
	///   <see cref = "LineElement" />.
	/// </summary>
	public partial class LineElement : MapElementUsingSymbolData
	{
		private PaintStyling borderStyle;
		private bool curved;
		private bool highSpeed;
		private PaintStyling lineStyle;
		private IList<IFeaturePolylineElement> polylines;
		private string pathId;
		private string borderGroupName;
		private string innerGroupName;

		private INumericZoomableValue borderOpacity = new NumericZoomableValue(1);
		private INumericZoomableValue borderWidth = NumericZoomableValue.Percent(10);
		private INumericZoomableValue lineOpacity = new NumericZoomableValue(1);
		private INumericZoomableValue lineHatchSecondColorOpacity = new NumericZoomableValue(1);
		private INumericZoomableValue width = new NumericZoomableValue(10);
		private INumericZoomableValue lineOffset = new NumericZoomableValue(0);
		private INumericZoomableValue lineOffsetMiterLimit = new NumericZoomableValue(2);
		private LineOffsetSides lineOffsetSides = LineOffsetSides.Both;
		private float actualOffset;

		private CardinalSplineInterpolator curveInterpolator;

		private PolylineOffsettingSettings polylineOffsettingSettings = new PolylineOffsettingSettings();
		private IPolylineOffsettingAlgorithm polylineOffsettingAlgorithm = new GrassfirePolylineOffsettingAlgorithm();
		private CurveInterpolationParameters interpolationParameters = new CurveInterpolationParameters(0.89f, 4f);

		/// <summary>
		/// Initializes a new instance of the <see cref="LineElement"/> class.
		/// </summary>
		/// <param name="symbolData">The symbol data.</param>
		public LineElement(SymbolData symbolData) : base(symbolData)
		{
			// The border group name is built from the feature name with the invariant culture, so
			// it is the same on every machine locale; the inner line uses the bare feature name,
			// so the two groups never share a name.
			this.borderGroupName = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} (border)", this.Feature.Name);

			// Starts with no border: this DashStyle.None is what HasBorder checks until the
			// "border-style" property below replaces it.
			this.borderStyle = new PaintStyling();
			this.borderStyle.Set<DashStyle>("line-style", DashStyle.None);
			this.borderStyle.Set<LineJoin>("line-join", LineJoin.Round);

			this.innerGroupName = this.Feature.Name;

			this.lineStyle = new PaintStyling();
			this.lineStyle.Set<LineJoin>("line-join", LineJoin.Round);

			this.Curved = this.RenderingProperties.Get<bool>("curved");

			// border
			this.BorderStyle.Set<int>("pen-color", this.RenderingProperties.Get<int>("border-color"));
			this.BorderOpacity = this.RenderingProperties.Get<INumericZoomableValue>("border-opacity");
			this.BorderStyle.Set<DashStyle>("line-style", this.RenderingProperties.Get<DashStyle>("border-style"));
			this.BorderWidth = this.RenderingProperties.Get<INumericZoomableValue>("border-width");

			// line
			this.Width = this.RenderingProperties.Get<NumericZoomableValue>("line-width");
			this.LineStyle.Set<int>("pen-color", this.RenderingProperties.Get<int>("line-color"));
			this.LineOpacity = this.RenderingProperties.Get<INumericZoomableValue>("line-opacity");

			this.LineStyle.Set<DashStyle>("line-style", this.RenderingProperties.Get<DashStyle>("line-style"));
			this.LineStyle.Set<HatchStyle>("line-hatch", this.RenderingProperties.Get<HatchStyle>("line-hatch"));
			this.LineStyle.Set<int>("line-hatch-color", this.RenderingProperties.Get<int>("line-hatch-color"));
			this.lineHatchSecondColorOpacity = this.RenderingProperties.Get<INumericZoomableValue>("line-hatch-opacity");

			this.LineStyle.Set<LineJoin>("line-join", this.RenderingProperties.Get<LineJoin>("line-join"));
			this.LineStyle.Set<LineCap>("line-start-cap", this.RenderingProperties.Get<LineCap>("line-start-cap"));
			this.LineStyle.Set<LineCap>("line-end-cap", this.RenderingProperties.Get<LineCap>("line-end-cap"));

			this.LineOffset = this.RenderingProperties.Get<INumericZoomableValue>("line-offset");
			this.lineOffsetMiterLimit = this.RenderingProperties.Get<INumericZoomableValue>("line-offset-miter-limit");
			this.LineOffsetSides = this.RenderingProperties.Get<LineOffsetSides>("line-offset-sides");

			// Runs after the "line-join" property has been read, so the border follows the
			// configured join rather than the Round set above; moving it earlier would leave the
			// border joins Round.
			this.BorderStyle.CopyValueFrom(this.LineStyle, "line-join");

			this.curveInterpolator = new CardinalSplineInterpolator();
		}

		/// <summary>
		///   Gets or sets the the border opacity as a number between 0 and 1.
		/// </summary>
		/// <value>The border opacity.</value>
		public INumericZoomableValue BorderOpacity
		{
			get { return this.borderOpacity; }
			set { this.borderOpacity = value; }
		}

		/// <summary>
		/// Gets or sets the border (outline) style.
		/// </summary>
		/// <value>The border style.</value>
		public PaintStyling BorderStyle
		{
			get { return this.borderStyle; }
			set { this.borderStyle = value; }
		}

		/// <summary>
		///   Gets or sets the extra width of the border (outline) around the line, given
		///   as a percentage of the actual width for each side.
		/// </summary>
		/// <value>The width of the border.</value>
		public INumericZoomableValue BorderWidth
		{
			get { return this.borderWidth; }
			set { this.borderWidth = value; }
		}

		/// <summary>
		///   Gets/sets if we have to try to curve the lines.
		/// </summary>
		public bool Curved
		{
			get { return this.curved; }
			set { this.curved = value; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance has border.
		/// </summary>
		/// <value><c>true</c> if this instance has border; otherwise, <c>false</c>.</value>
		public bool HasBorder
		{
			// A style with no "line-style" entry counts as solid, so only an explicit
			// DashStyle.None turns the border off.
			get { return this.borderStyle.Get<DashStyle>("line-style", DashStyle.Solid) != DashStyle.None; }
		}

		/// <summary>
		///  Gets or sets the line offset in pixels.
		/// </summary>
		/// <value>The line offset in pixels.</value>
		public INumericZoomableValue LineOffset
		{
			get { return this.lineOffset; }
			set { this.lineOffset = value; }
		}

		/// <summary>
		/// Handles the way the <see cref="LineOffset"/> is used when drawing the
		/// line (one side, two sides, etc).
		/// </summary>
		/// <value>The line offset sides.</value>
		public LineOffsetSides LineOffsetSides
		{
			get { return this.lineOffsetSides; }
			set { this.lineOffsetSides = value; }
		}

		/// <summary>
		///   Gets or sets the the line opacity as a number between 0 and 1.
		/// </summary>
		/// <value>The line opacity.</value>
		public INumericZoomableValue LineOpacity
		{
			get { return this.lineOpacity; }
			set { this.lineOpacity = value; }
		}

		/// <summary>
		/// Gets or sets the line style.
		/// </summary>
		/// <value>The line style.</value>
		public PaintStyling LineStyle
		{
			get { return this.lineStyle; }
			set { this.lineStyle = value; }
		}

		/// <summary>
		///   Gets or sets the width.
		/// </summary>
		/// <value>The width.</value>
		public INumericZoomableValue Width
		{
			get { return this.width; }
			set { this.width = value; }
		}

		#region IMapElement Members

		/// <summary>
		/// Paints the element to specified bitmap in the given map context.
		/// </summary>
		/// <param name="context">The context.</param>
		public override void Paint(IMapRenderingContext context)
		{
			// A line styled None draws nothing in either slot, so it returns before any style or
			// group work.
			if (this.lineStyle.Get<DashStyle>("line-style", DashStyle.Solid) == DashStyle.None)
			{
				return;
			}

			if (!this.IsVisibleInContext(context))
			{
				return;
			}

			// only draw border or line (depending on the rendering slot)
			if (context.CurrentSlot.PreparationPhase && !this.HasBorder)
			{
				return;
			}

			// Read on every Paint, because the rendering options can differ from one call to the
			// next and both offsetting and curving check this flag.
			this.highSpeed = ((context.MapRenderingSettings.Options & MapRenderingOptions.HighSpeed) != 0);
			// set the actual style we'll be using according to the current rendering slot and context
			this.UpdateAndApplyStyle(context);

			IMapProjection projectionForCode = context.MapProjection.GetProjectionForSrid(this.Feature.Srid);

			// Nodes inside the parent are kept only for a one-sided positive offset. For example,
			// offset 3 with Left keeps them, while offset 3 with Both, or offset 0, leaves them
			// out.
			bool excludeNodesInsideParent = !(this.actualOffset > 0 && this.LineOffsetSides != LineOffsetSides.Both);

			IPathBuffering pathBuilder = context.Painter as IPathBuffering;
			if (pathBuilder != null)
			{
				// buffering drawing
				if (context.CurrentSlot.PreparationPhase || !this.HasBorder)
				{
					// Polylines are fetched once and then cached, so the excludeNodesInsideParent
					// value from the first Paint stays in effect even if a later zoom changes the
					// offset.
					if (this.polylines == null)
					{
						this.polylines = this.Feature.GetPolylines(x => true, (a, b) => true, excludeNodesInsideParent);
					}
					this.pathId = pathBuilder.StartPathBuffering();
					foreach (IFeaturePolylineElement element in this.polylines)
					{
						this.PaintPolyline(element, context, projectionForCode);
					}
					foreach (IFeaturePolygonElement polygon in this.Feature.Polygons)
					{
						this.PaintPolygon(polygon, context, projectionForCode);
					}
					pathBuilder.EndPathBuffering();
				}
				// draw/fill
				pathBuilder.DrawBufferedPath(this.pathId);
			}
			else
			{
				// non-buffering drawing
				if (this.polylines == null)
				{
					this.polylines = this.Feature.GetPolylines(x => true, (a, b) => true, excludeNodesInsideParent);
				}
				foreach (IFeaturePolylineElement element in this.polylines)
				{
					this.PaintPolyline(element, context, projectionForCode);
				}
				foreach (IFeaturePolygonElement polygon in this.Feature.Polygons)
				{
					this.PaintPolygon(polygon, context, projectionForCode);
				}
			}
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
		/// Paints the elements from the labels collection to specified bitmap in the given map context
		/// </summary>
		/// <param name="labels">The labels.</param>
		/// <param name="context">The context.</param>
		public override void PaintLabels(LabelPlacementSolution labels, IMapRenderingContext context)
		{
		}

		/// <summary>
		/// The clone builds its styles again from the same symbol data, so it has its own style
		/// objects, and CopyToClone carries the zoom limits across.
		/// </summary>
		public override IPaintableMapElement CloneElementForRendering()
		{
			LineElement clone = new LineElement(this.SymbolData);
			this.CopyToClone(clone);
			return clone;
		}

		#endregion

		/// <summary>
		/// Applies the style of this element to the specified painter.
		/// Makes calculations for the current zoom level.
		/// </summary>
		/// <param name="context">The context.</param>
		private void UpdateAndApplyStyle(IMapRenderingContext context)
		{
			// line width
			context.SetReferenceValue(3d);
			float lineWidth = (float)(this.width.CalculateValue(context));

			context.SetReferenceValue(1);
			this.actualOffset = (float)(this.LineOffset.CalculateValue(context));
			this.polylineOffsettingSettings.MiterLimit = (float)(this.lineOffsetMiterLimit.CalculateValue(context));

			// applies the style to the painter
			if (context.CurrentSlot.PreparationPhase)
			{
				// preparation phase - draw the border
				context.SetReferenceValue(lineWidth);
				// BorderWidth is relative to the line width, and both sides are added. For
				// example, a 10 px line with a 10% border gives 1 px per side, so the border pen
				// is 12 px.
				float borderWidth = (float)this.BorderWidth.CalculateValue(context);
				// the border width is applied to both sides
				this.borderStyle.Set<float>("pen-width", lineWidth + borderWidth * 2);

				context.SetReferenceValue(1);
				this.borderStyle.Set<float>("pen-opacity", (float)this.borderOpacity.CalculateValue(context));

				context.Painter.BeginGroup(this.borderGroupName, this.borderStyle);
			}
			else
			{
				// normal phase - draw the inner line
				this.lineStyle.Set<float>("pen-width", lineWidth);
				context.SetReferenceValue(1);
				this.lineStyle.Set<float>("pen-opacity", (float)this.lineOpacity.CalculateValue(context));
				this.lineStyle.Set<float>("line-hatch-opacity", (float)(this.lineHatchSecondColorOpacity.CalculateValue(context)));

				context.Painter.BeginGroup(this.innerGroupName, this.lineStyle);
			}
		}

		/// <summary>
		/// Each polyline is projected once; then, depending on the offset sides, it is drawn
		/// unchanged, or on the left, right or both sides.
		/// </summary>
		private void PaintPolyline(IFeaturePolylineElement polyline, IMapRenderingContext context, IMapProjection proj)
		{
			if (proj.IsHidden(polyline.Bounds))
			{
				return;
			}

			IPointF2List currentPoints = CalculateViewPoints(polyline, proj);

			// With a zero offset or in high-speed mode the line is drawn on its own path, and the
			// grassfire offsetting is skipped.
			if (MathExt.IsZero(this.actualOffset) || this.highSpeed)
			{
				this.DrawPolylinesOrCurve(context, currentPoints);
				return;
			}

			if (this.LineOffsetSides == LineOffsetSides.Left || this.LineOffsetSides == LineOffsetSides.Both)
			{
				IPointF2List offsetPointsLeft = this.CalculateLeftOffset(currentPoints, this.actualOffset);
				this.DrawPolylinesOrCurve(context, offsetPointsLeft);
			}
			if (this.LineOffsetSides == LineOffsetSides.Right || this.LineOffsetSides == LineOffsetSides.Both)
			{
				IPointF2List offsetPointsRight = this.CalculateRightOffset(currentPoints, this.actualOffset);
				this.DrawPolylinesOrCurve(context, offsetPointsRight);
			}
		}

		private IPointF2List CalculateLeftOffset(IPointF2List points, float offset)
		{
			// A negative distance gives the left side and a positive one the right, so Both draws
			// two parallel lines 2 × offset apart.
			return this.polylineOffsettingAlgorithm.OffsetPolyline(points, -offset, this.polylineOffsettingSettings);
		}

		private IPointF2List CalculateRightOffset(IPointF2List points, float offset)
		{
			return this.polylineOffsettingAlgorithm.OffsetPolyline(points, offset, this.polylineOffsettingSettings);
		}

		private void DrawPolylinesOrCurve(IMapRenderingContext context, IPointF2List points)
		{
			// Curving is also turned off in high-speed mode. When the interpolator returns null,
			// nothing is drawn for these points, not even the straight lines.
			if (this.curved && !this.highSpeed)
			{
				LineStringInfo curve = this.curveInterpolator.InterpolateCurve(points, this.interpolationParameters);
				if (curve != null)
				{
					context.Painter.DrawLines(curve.Points);
				}
			}
			else
			{
				context.Painter.DrawLines(points);
			}
		}

		/// <summary>
		/// Polygon rings are drawn as outlines, without offsetting, and invalid rings or rings
		/// outside the view are skipped.
		/// </summary>
		private void PaintPolygon(IFeaturePolygonElement polygon, IMapRenderingContext context, IMapProjection proj)
		{
			if (!polygon.IsValidPolygon)
			{
				return;
			}

			// ignore polygons outside of the view
			if (proj.IsHidden(polygon.Bounds))
			{
				return;
			}

			if (!polygon.IsMultipolygon)
			{
				IPointF2List currentPoints = CalculateViewPoints(polygon, proj);
				this.DrawPolylinesOrCurve(context, currentPoints);
			}
			else
			{
				// A multipolygon paints its outer rings first and then its inner rings. Each ring
				// goes back through PaintPolygon, so it is checked for validity and visibility on
				// its own.
				this.PaintMultipolygon((IFeatureMultipolygonElement)polygon, context, proj);
			}
		}

		private void PaintMultipolygon(IFeatureMultipolygonElement multipolygon, IMapRenderingContext context, IMapProjection proj)
		{
			foreach (IFeaturePolygonElement polygon in multipolygon.OuterPolygons)
			{
				this.PaintPolygon(polygon, context, proj);
			}
			foreach (IFeaturePolygonElement polygon in multipolygon.InnerPolygons)
			{
				this.PaintPolygon(polygon, context, proj);
			}
		}

		private static IPointF2List CalculateViewPoints(IFeaturePolylineElement polyline, IMapProjection projection)
		{
			IPointD2List currentPoints = polyline.Points;
			// Both overloads project with the same 1.5 argument, so polylines and polygon rings
			// are converted to view points in the same way.
			return projection.Project(currentPoints, 1.5d);
		}

		private static IPointF2List CalculateViewPoints(IFeaturePolygonElement polygon, IMapProjection projection)
		{
			IPointD2List currentPoints = polygon.Points;
			return projection.Project(currentPoints, 1.5d);
		}
	}
}
